// Stand-in for the SenseGlove Unity plugin (namespace SG): a tracked hand that reads and commands the stand-in glove of its side.
using SGCore.Haptics;
using SGCore.SG;
using UnityEngine;

namespace SG
{
    public interface IHandPoseProvider { }

    public interface IHandFeedbackDevice { }

    public class SG_HapticGlove : MonoBehaviour, IHandPoseProvider, IHandFeedbackDevice { }

    public class SG_TrackedHand : MonoBehaviour
    {
        public bool rightHanded;
        public MonoBehaviour handTrackingSource;
        public MonoBehaviour hapticsSource;

        public bool HandModelEnabled { get; set; }

        public void Setup() { }

        public bool IsConnected()
        {
            return SenseGlove.GetSenseGlove(rightHanded, out _);
        }

        public bool GetNormalizedFlexion(out float[] flexions)
        {
            bool found = SenseGlove.GetSenseGlove(rightHanded, out SenseGlove glove);
            flexions = found ? (float[])glove.NormalizedFlexion.Clone() : new float[5];
            return found;
        }

        public void SendCmd(SG_FFBCmd cmd)
        {
            Send(cmd);
        }

        public void SendCmd(SG_TimedBuzzCmd cmd)
        {
            Send(cmd);
        }

        private void Send(object cmd)
        {
            if (SenseGlove.GetSenseGlove(rightHanded, out SenseGlove glove))
            {
                glove.Receive(cmd);
            }
        }
    }
}
