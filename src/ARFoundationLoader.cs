/*
 * Determines once at startup whether the device supports AR and stores the answer in the static
 * arEnabled flag for other code to read. Device camera switch requests are only logged. Start runs
 * as a coroutine: if the session state is not yet known it waits on ARSession.CheckAvailability,
 * then treats Unsupported or a still-undetermined state as false and every other state as true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;

public class ARFoundationLoader : MonoBehaviour
{
    [SerializeField]
    private GameObject arFoundationPrefab;
    [SerializeField]
    private Transform arParent;
    private GameObject arFoundation;
    public static bool arEnabled;

    void Awake()
    {
        DeviceCameraSwitchButton.SetDeviceCamera += SetDeviceCam;
    }

    IEnumerator Start()
    {
        if (ARSession.state == ARSessionState.None ||
                       ARSession.state == ARSessionState.CheckingAvailability)
        {
            yield return ARSession.CheckAvailability();
        }

        if (ARSession.state == ARSessionState.Unsupported ||
            ARSession.state == ARSessionState.None ||
            ARSession.state == ARSessionState.CheckingAvailability)
        {
            arEnabled = false;
        }
        else
        {
            arEnabled = true;
        }

        Debug.Log(ARSession.state.ToString() + " ar state " + arEnabled.ToString());
    }

    private void OnDestroy()
    {
        // Removes the Awake subscription so the static event stops holding and calling this
        // destroyed component.
        DeviceCameraSwitchButton.SetDeviceCamera -= SetDeviceCam;
    }

    public void SetDeviceCam(bool enable)
    {
        Debug.Log("SetDeviceCam" + enable.ToString());
    }
}
