/*
 * Raises the static OnClicked event when the button is pressed. Observers who aren't main pilot
 * get a disabled button, and basicMode hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsButton : MonoBehaviour
{
    public static event Action OnClicked = delegate { };
    public static GameObject settingsButtonObject;
    void Start()
    {
        // Static, so it holds the most recently started instance.
        settingsButtonObject = gameObject;
        GetComponent<Button>().onClick.AddListener(() => { OnClicked(); });
        if (!DroneSettings.isMainPilot)
        {
            if (DroneSettings.isObserver)
            {
                GetComponent<Button>().interactable = false;
            }
        }

        if (DroneSettings.basicMode)
        {
            gameObject.SetActive(false);
        }
    }
}
