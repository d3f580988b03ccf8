using UnityEngine;

public class DisableOnGameMode : MonoBehaviour
{

     /// <summary>
     /// Runs once, in Awake, so later changes have no effect. Modes are compared as strings: "0"
     /// race, "3" tourism, "6" discovery.
     /// </summary>
     private void Awake()
    {
       if (freeFlight && DroneSettings.freeFlight)
       {
            gameObject.SetActive(false);
       }
        if (discoverymode && GameStateManager.gameMode == "6")
        {
            gameObject.SetActive(false);
        }
        if (tourism && GameStateManager.gameMode == "3")
        {
            gameObject.SetActive(false);
        }
        if (racemode && GameStateManager.gameMode == "0")
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With the defaults, the object is disabled in free flight and discovery. Tourism and race
    /// must be opted into.
    /// </summary>
    [SerializeField]
    bool freeFlight =true; //when freeFlight = true, object disabled for free flight

    [SerializeField]
    bool discoverymode = true;//when discoverymode = true, object disabled for discovery

    [SerializeField]
    bool tourism;//when tourism = true, object disabled for tourism

    [SerializeField]
    bool racemode; //when racemode = true, object disabled in racemode
}
