/*
 * Hides the size slider and the screen-mode controls while the 3D cockpit is on. It also handles
 * the exit button, which quits the application for observers and otherwise returns to the mission.
 */
using UnityEngine;


public class CockpitButtons : MonoBehaviour
{

    [SerializeField] private GameObject sizeSlider;
    [SerializeField] private GameObject screenModeObject;
    private bool isScreenLock;
    // Use this for initialization
    void Start()
    {
        CockpitChangeButton.onCockpitChange += CockpitChanged;
        // Applies the current cockpit state at once, so the controls match it before any change
        // event arrives.
        CockpitChanged(CockpitChangeButton.isOn);
    }

    private void OnDestroy()
    {
        CockpitChangeButton.onCockpitChange -= CockpitChanged;
    }

    void CockpitChanged(bool isCockpit3D)
    {
       screenModeObject?.SetActive(!isCockpit3D);
        sizeSlider?.SetActive(!isCockpit3D);
    }

    public void OnExitClicked()
    {
        if (DroneSettings.isObserver)
        {
            Application.Quit();
            return;
        }
        
        GameStateManager.instace.ChangeToMission();
    }
}
