// Stand-in for the SenseGlove core API (SGCore, SGCore.SG): gloves that the player connects (none by default), with settable sensor angles and flexion; commands are recorded and printed.
using System.Collections.Generic;
using UnityEngine;

namespace SGCore
{
    internal static class NamespaceAnchor { }
}

namespace SGCore.UI
{
    internal static class NamespaceAnchor { }
}

namespace SGCore.SG
{
    public class SG_SensorData
    {
        public SG_SensorData(float[][] angles)
        {
            SensorAngles = new float[angles.Length][];
            for (int i = 0; i < angles.Length; i++)
            {
                SensorAngles[i] = (float[])angles[i].Clone();
            }
        }

        public float[][] SensorAngles { get; }
    }

    public class SenseGlove
    {
        private static readonly List<SenseGlove> connected = new List<SenseGlove>();

        private SenseGlove(bool rightHanded)
        {
            IsRight = rightHanded;
            for (int i = 0; i < SensorAngles.Length; i++)
            {
                SensorAngles[i] = new float[4];
            }
        }

        public bool IsRight { get; }
        public float[][] SensorAngles { get; } = new float[5][];
        public float[] NormalizedFlexion { get; } = new float[5];
        public List<object> Commands { get; } = new List<object>();

        public static SenseGlove Connect(bool rightHanded)
        {
            var glove = new SenseGlove(rightHanded);
            connected.Add(glove);
            Debug.Log("SenseGlove " + glove.Side + " connected");
            return glove;
        }

        public void Disconnect()
        {
            connected.Remove(this);
            Debug.Log("SenseGlove " + Side + " disconnected");
        }

        public static bool GetSenseGlove(out SenseGlove glove)
        {
            glove = connected.Count > 0 ? connected[0] : null;
            return glove != null;
        }

        public static bool GetSenseGlove(bool rightHanded, out SenseGlove glove)
        {
            glove = connected.Find(g => g.IsRight == rightHanded);
            return glove != null;
        }

        public bool GetSensorData(out SG_SensorData data)
        {
            data = connected.Contains(this) ? new SG_SensorData(SensorAngles) : null;
            return data != null;
        }

        /// <summary>
        /// A command is only stored in Commands and logged in this stub; the SenseGlove API sends
        /// it to the glove itself.
        /// </summary>
        internal void Receive(object cmd)
        {
            Commands.Add(cmd);
            Debug.Log("SenseGlove " + Side + ": " + cmd);
        }

        private string Side => IsRight ? "right" : "left";
    }
}
