using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class VideoScreenEnabler : MonoBehaviour
{
    [SerializeField]
    GameObject screenStereo;
    [SerializeField]
    GameObject screenMono;
    [SerializeField]
    GameObject screen360;
    [SerializeField]
    GameObject screen360Flat;

    private void Start()
    {
        if (DroneSettings.videoMode == VideoMode.STEREO)
        {
            screenStereo.SetActive(true);
            screenMono.SetActive(false);
        }
        else if (DroneSettings.videoMode == VideoMode.V360)
        {
            screenStereo.SetActive(false);
            screenMono.SetActive(false);
            screen360.SetActive(true);
        }
        else
        {
            // In any mode other than stereo or 360, only the mono screen is turned on; the others
            // keep their scene state.
            screenMono.SetActive(true);
        }
    }

    private void Update()
    {
        if (DroneSettings.videoMode == VideoMode.V360)
        {
            if (Keyboard.current != null && Keyboard.current.iKey.wasPressedThisFrame)
            {
                // Each object is flipped on its own, so they swap only when they start in opposite
                // states.
                screen360.SetActive(!screen360.activeSelf);
                screen360Flat.SetActive(!screen360Flat.activeSelf);
            }
        }
    }
}
