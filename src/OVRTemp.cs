using System.Collections.Generic;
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
        // The headset reports whether it is worn; a change raises the matching event.
        List<InputDevice> heads = new List<InputDevice>();
        InputDevices.GetDevicesWithCharacteristics(InputDeviceCharacteristics.HeadMounted, heads);
        bool present = heads.Count > 0 && heads[0].TryGetFeatureValue(CommonUsages.userPresence, out bool worn) && worn;
        if (present != isHmdPresent)
        {
            isHmdPresent = present;
            if (present)
                HMDMounted();
            else
                HMDUnmounted();
        }
    }
}
