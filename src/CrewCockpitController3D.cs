/*
 * Handles seat announcements from HandRaiseController for a single shared cockpit, so no cockpit
 * objects are swapped. LEFT or RIGHT while in crew mode applies that seat's pilot type from its
 * room variable, moves the camera into the seat and opens the mic. Any other value while in pilot
 * mode drops the user to a public-observer back seat with push-to-talk. Each change is broadcast
 * as "crewseatupdate". Keys C and V feed the handler a made-up update for the right seat or for a
 * non-seat value.
 */
using UnityEngine;

public class CrewCockpitController3D : MonoBehaviour
{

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
        // Pressing C simulates being given the right seat; the return stops V from being handled
        // in the same frame.
        if (Input.GetKeyDown(KeyCode.C))
        {
            Sfs2X.Entities.Data.ISFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
            sfso.PutUtfString("availableSeat", "RIGHT");
            OnCockpitSeatUpdate(sfso);
            return;
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            Sfs2X.Entities.Data.ISFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
            // "0" is neither LEFT nor RIGHT, so it sends a pilot back to the back seat.
            sfso.PutUtfString("availableSeat", "0");
            OnCockpitSeatUpdate(sfso);
        }
    }

    void OnCockpitSeatUpdate(Sfs2X.Entities.Data.ISFSObject sfso) 
    {

        string availableSeat = sfso.GetUtfString("availableSeat");
        // Stored before any checks, even when no switch follows.
        AvatarManager.Instance.avatarSeat = availableSeat;

        if (availableSeat == "LEFT")
        {
            // If already in pilot mode, LEFT or RIGHT does nothing, and the last branch only
            // handles other values.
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

        // Any value other than LEFT or RIGHT means the back seat, and it is handled only when
        // leaving pilot mode.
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
        AvatarManager.Instance.UpdateLocalCustomAvatar();
        HandRaiseController.UserModeUpdate();
        DroneSettings.isPushToTalk = false;
        DroneSettings.micEnabled = true;
        DroneSettings.canSpeak = true;
        UIMic.UpdateMicIcon();
    }

    private void ChangeToCrewCockpit()
    {
        HandRaiseController.isPilotCockpit = false;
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
