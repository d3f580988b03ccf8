using UnityEngine;

public class DisableOnGameMode : MonoBehaviour
{

     /// <summary>
     /// Runs once, in Awake, so later changes have no effect. Modes are compared as strings:
     /// MissionMode race, TourismMode tourism, DiscoveryMode discovery.
     /// </summary>
     private void Awake()
    {
       if (freeFlight && DroneSettings.freeFlight)
       {
            gameObject.SetActive(false);
       }
        if (discoverymode && GameStateManager.gameMode == GameStateManager.DiscoveryMode)
        {
            gameObject.SetActive(false);
        }
        if (tourism && GameStateManager.gameMode == GameStateManager.TourismMode)
        {
            gameObject.SetActive(false);
        }
        if (racemode && GameStateManager.gameMode == GameStateManager.MissionMode)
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
