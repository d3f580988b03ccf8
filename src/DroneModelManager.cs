// The cockpit model of the session: the seat of the local user and the end-of-flight message.
using UnityEngine;

public class DroneModelManager : MonoBehaviour
{
    public static DroneModelManager instance;
    [SerializeField] GameObject endMessage;

    public DroneSeat currentSeat
    {
        get
        {
            CockpitData cockpit = CockpitLoader.currentCockpitData;
            return DroneSettings.seatPlace == SeatPlace.LEFT ? cockpit.seatLeft : cockpit.seatRight;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void SetEndMessage()
    {
        endMessage.SetActive(true);
    }
}
