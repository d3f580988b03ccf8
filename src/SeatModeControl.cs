/*
 * Shows and switches the local full-control mode. A static flag shared by all instances holds the
 * local choice, and the toggle image reflects it. The image's visibility follows the server's
 * full-control state. A click flips the flag and raises OnSeamodeChange for listeners elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeatModeControl : MonoBehaviour
{
    private ToggleButtonImage toggleButton;
    /// <summary>
    /// Static, so the choice survives the button being destroyed and re-created; Start re-applies
    /// it.
    /// </summary>
    public static bool isLocalFullControl = true;

    /// <summary>
    /// Initialised with an empty handler so that raising it with no subscribers does not throw.
    /// </summary>
    public static event System.Action OnSeamodeChange = () => { };

    // Start is called before the first frame update
    void Start()
    {
        toggleButton = GetComponent<ToggleButtonImage>();
        // Immediately overwritten by the saved flag through FullControlActive below.
        toggleButton.isOn = true;
        toggleButton.GetComponent<Button>().onClick.AddListener(SwitchControl);
        SmartfoxManager.FullControlActive += FullControlActiveRemote;
        FullControlActive(isLocalFullControl);
        FullControlActiveRemote(SmartfoxManager.isFullControl);
    }

    private void OnDestroy()
    {
        SmartfoxManager.FullControlActive -= FullControlActiveRemote;
    }

    private void FullControlActiveRemote(bool active)
    {
        // Hides the whole image, not just its toggle state, while the server reports no full
        // control.
        GetComponent<Image>().enabled = active;
    }

    void FullControlActive(bool active)
    {
        toggleButton.isOn = active;
    }

    void SwitchControl()
    {
        isLocalFullControl = !isLocalFullControl;
        FullControlActive(isLocalFullControl);
        OnSeamodeChange();
    }

    void SendSeatmodeChange()
    {
        toggleButton.isOn = !toggleButton.isOn;
        Debug.Log("seat mode request send");
        Sfs2X.Entities.Data.ISFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
        sfso.PutUtfString("seat_mode", DroneSettings.seatPlace == SeatPlace.LEFT ? "LEFT" : "RIGHT");
        // The toggle was flipped first, so pilot_type reflects the new state. On gives "pilot"
        // from the left seat and "copilot" from any other seat; off gives "camera". seat_mode
        // sends "RIGHT" for any seat that is not LEFT.
        sfso.PutUtfString("pilot_type", toggleButton.isOn ? (DroneSettings.seatPlace == SeatPlace.LEFT ? "pilot" : "copilot") : "camera");
        sfso.PutInt("pilot_id", DroneSettings.pilotId);
        SmartfoxManager.instance.SendPublicMessage("seat_mode_request", sfso);
    }
}
