/*
 * Spawns scene objects by user role at start. Observers outside 2D get a public observer seat. 3D
 * observers who are public observers or in a replay room get the observer crew. Crew see a help
 * panel once.
 */
using UnityEngine;

public class LoadObjectsMission3D : MonoBehaviour
{
    [SerializeField]
    private GameObject publicObserverSeat;
    [SerializeField]
    private GameObject observerCrewPrefab;
    [SerializeField]
    private GameObject observerCrewMobilePrefab;
    [SerializeField]
    private GameObject crewHelp;

    // Start is called before the first frame update
    void Start()
    {

        if (DroneSettings.is2d==false && DroneSettings.isObserver)
        {
            Instantiate(publicObserverSeat);

        }

        if (DroneSettings.isObserver3d)
        {
            if (DroneSettings.userType == UserType.PUBLIC_OBSERVER || DroneSettings.isReplayRoom)
            {
                Instantiate(observerCrewPrefab);
            }

        }
        else if (DroneSettings.isCrew)
        {
            // The crewHelpB preference limits the help panel to the first visit, and it is saved
            // at once.
            if (PlayerPrefs.GetInt("crewHelpB", 0) == 0)
            {
                crewHelp.SetActive(true);

                PlayerPrefs.SetInt("crewHelpB", 1);
                PlayerPrefs.Save();
            }
        }


    }

}
