/*
 * Shows the 360 video controls in Start only when DroneSettings.videoMode is V360 and hides them
 * otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Video360ControlsEnabler : MonoBehaviour
{
    [SerializeField]
    GameObject controls360;
    void Start()
    {
        if(DroneSettings.videoMode==VideoMode.V360)
        {
            controls360.SetActive(true);
        }else
        {
            controls360.SetActive(false);
        }
    }

      
}
