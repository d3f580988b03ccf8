using UnityEngine;
using UnityEngine.XR;

public class OVRTemp : MonoBehaviour
{

    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public static event System.Action HMDMounted = () => { };
    public static event System.Action HMDUnmounted = () => { };

    public static bool isHmdPresent;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
