/*
 * Moves the local user between the crew (back) cockpit and the pilot cockpit when
 * HandRaiseController announces a seat. A LEFT or RIGHT seat received while in the crew cockpit
 * reads that seat's pilot type from a room variable and applies the matching role flags in
 * DroneSettings. It then moves the camera, swaps the cockpit objects and opens the mic. Any other
 * seat value received while in the pilot cockpit reverses this into a public-observer back seat.
 * Each change that actually happens is announced with a "crewseatupdate" public message.
 */
using UnityEngine;

public class CrewCockpitController : MonoBehaviour
{
    public GameObject CrewCokpit;
    public GameObject pilotCockpit;

    // Start is called before the first frame update
    void Start()
    {
        HandRaiseController.onCockpitSeatUpdate += OnCockpitSeatUpdate;
    }

    private void OnDestroy()
    {
        HandRaiseController.onCockpitSeatUpdate -= OnCockpitSeatUpdate;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCockpitSeatUpdate(Sfs2X.Entities.Data.ISFSObject sfso)
    {

        string availableSeat = sfso.GetUtfString("availableSeat");
        // Stored before any checks, even when no switch follows.
        AvatarManager.Instance.avatarSeat = availableSeat;

        if (availableSeat == "LEFT")
        {
            // If already in the pilot cockpit, LEFT or RIGHT does nothing: both seat branches are
            // skipped, and the last branch only handles other values.
            if (!HandRaiseController.isPilotCockpit)
            {
                var pilotTypeVariable = Network.NetworkManager.Instance.GetRoomVariable("left_seat_pilot_type");
                if (pilotTypeVariable != null)
                {
                    // If the room variable is missing, the role flags stay as they were.
                    string type = pilotTypeVariable.GetStringValue();
                    SetPilotType(type);
                }
                CameraController.Instance.PlaceInLeftSeat();
                DroneSettings.seatPlace = SeatPlace.LEFT;
                ChangeToPilotCockpit();
                CrewseatUpdate(availableSeat);
                return;
            }
        }

        if (availableSeat == "RIGHT")
        {
            if (!HandRaiseController.isPilotCockpit)
            {
                var pilotTypeVariable = Network.NetworkManager.Instance.GetRoomVariable("right_seat_pilot_type");
                if (pilotTypeVariable != null)
                {
                    string type = pilotTypeVariable.GetStringValue();
                    SetPilotType(type);
                }
                CameraController.Instance.PlaceInRightSeat();
                DroneSettings.seatPlace = SeatPlace.RIGHT;
                ChangeToPilotCockpit();
                CrewseatUpdate(availableSeat);
                return;
            }
        }

        // Any other string, such as "0", means the back seat, and it is handled only when coming
        // from the pilot cockpit.
        if (!availableSeat.Equals("LEFT") && !availableSeat.Equals("RIGHT"))
        {
            if (HandRaiseController.isPilotCockpit)
            {
                ChangeToCrewCockpit();
                CameraController.Instance.PlaceInBackSeat();
                DroneSettings.seatPlace = SeatPlace.BACK;
                CrewseatUpdate(availableSeat);
            }
        }
    }

    private void SetPilotType(string type)
    {
        Debug.Log("pilot type " + type);
        switch (type)
        {
            case "pilot":
                DroneSettings.userType = UserType.PILOT;
                DroneSettings.isMainPilot = true;
                DroneSettings.canControl = true;
                DroneSettings.isObserver = false;
                break;
            case "copilot":
                DroneSettings.userType = UserType.COPILOT;
                DroneSettings.isObserver = false;
                break;
            case "camera":
                DroneSettings.userType = UserType.CAMERA_OBSERVER;
                DroneSettings.isObserver = false;
                break;
            case "observer":
                DroneSettings.userType = UserType.OBSERVER;
                DroneSettings.isObserver = true;
                break;
            default:
                return;
        }
    }

    private void ChangeToPilotCockpit()
    {
        // Set first, so a repeated LEFT or RIGHT update is stopped by the guard in
        // OnCockpitSeatUpdate.
        HandRaiseController.isPilotCockpit = true;
        SmartfoxManager.instance.UpdateUserControl();
        HandRaiseController.UserModeUpdate();
        DroneSettings.isPushToTalk = false;
        DroneSettings.micEnabled = true;
        DroneSettings.canSpeak = true;
        AvatarManager.Instance.UpdateLocalCustomAvatar();
        // Cockpit objects are loaded before the pilot cockpit is activated.
        pilotCockpit.GetComponent<CockpitObjectLoader>().Load();
        pilotCockpit.SetActive(true);
        CrewCokpit.SetActive(false);
        UIMic.UpdateMicIcon();
    }

    private void ChangeToCrewCockpit()
    {
        HandRaiseController.isPilotCockpit = false;
        pilotCockpit.SetActive(false);
        CrewCokpit.SetActive(true);
        // Leaving a pilot seat removes control and main-pilot status and switches to push-to-talk
        // with the mic off.
        DroneSettings.canControl = false;
        DroneSettings.userType = UserType.PUBLIC_OBSERVER;
        DroneSettings.isObserver = true;
        DroneSettings.isMainPilot = false;
        AvatarManager.Instance.UpdateLocalCustomAvatar();
        HandRaiseController.UserModeUpdate();
        DroneSettings.isPushToTalk = true;
        DroneSettings.micEnabled = false;
        UIMic.UpdateMicIcon();
    }

    private void CrewseatUpdate(string seat)
    {
        Sfs2X.Entities.Data.ISFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
        sfso.PutUtfString("seat", seat);
        // sId is this client's id as held by SmartfoxManager, sent with the seat and the pilot
        // name.
        sfso.PutInt("sId", SmartfoxManager.instance.myID);
        sfso.PutUtfString("name", DroneSettings.pilotName);
        Network.NetworkManager.Instance.SendPublicMessage("crewseatupdate", sfso);
    }
}
