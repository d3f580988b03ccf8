// Stand-in for AR Foundation (UnityEngine.XR.ARFoundation): the AR session state, which the player may set; with no AR device here an open check ends as Unsupported.
using System.Collections;

namespace UnityEngine.XR.ARFoundation
{
    public enum ARSessionState
    {
        None,
        Unsupported,
        CheckingAvailability,
        Ready
    }

    public class ARSession : MonoBehaviour
    {
        public static ARSessionState state { get; set; }

        public static IEnumerator CheckAvailability()
        {
            if (state == ARSessionState.None || state == ARSessionState.CheckingAvailability)
            {
                state = ARSessionState.Unsupported;
            }
            yield break;
        }
    }
}
