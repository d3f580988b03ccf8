/*
 * Cycles the camera torch through four levels and keeps the button sprite in step with the shared
 * "torchlevel" room variable. A click advances the level locally, redraws the sprite and sends
 * "changeTorch". Room-variable updates from the server then overwrite the level and redraw. The
 * control is hidden for device type 0 and for 360 video, and both observer kinds get a
 * non-interactable button.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoBrightnessControl : MonoBehaviour
{
    [SerializeField]
    private Sprite torchSprite0;
    [SerializeField]
    private Sprite torchSprite30;
    [SerializeField]
    private Sprite torchSprite60;
    [SerializeField]
    private Sprite torchSprite100;

    Image buttonImage;

    public int torchlevel = 0;

    // Start is called before the first frame update
    void Start()
    {
        // Returns before registering the listener or fetching the Image, so a hidden control stays
        // inert.
        if (DroneSettings.device_type == 0 || DroneSettings.videoMode == VideoMode.V360)
        {
            this.gameObject.SetActive(false);
            return;
        }
        buttonImage = GetComponent<Image>();
        Network.NetworkManager.Instance.AddVariableListener("torchlevel", OnTorchLevelChange);
        if (DroneSettings.userType != UserType.OBSERVER && DroneSettings.userType != UserType.PUBLIC_OBSERVER)
        {
            GetComponent<Button>().onClick.AddListener(OnTorchClicked);
        }
        else
        {
            GetComponent<Button>().interactable = false;
        }

        // Applies the current level at once if the room variable already exists; otherwise the
        // sprite stays as set on the Image.
        var roomVar = Network.NetworkManager.Instance.GetRoomVariable("torchlevel");
        if (roomVar != null) OnTorchLevelChange(roomVar);
    }

    private void OnDestroy()
    {
        if (DroneSettings.device_type != 0)
        {
            Network.NetworkManager.Instance.RemoveVariableListener("torchlevel", OnTorchLevelChange);
        }
    }

    private void OnTorchClicked()
    {
        // Cycles 0 to 30 to 60 to 100 and back to 0. Any other value, such as 45 from the server,
        // jumps to 100.
        if (torchlevel == 0)
        {
            torchlevel = 30;
        }
        else if (torchlevel == 30)
        {
            torchlevel = 60;
        }
        else if (torchlevel == 60)
        {
            torchlevel = 100;
        }
        else if (torchlevel == 100)
        {
            torchlevel = 0;
        }
        else
        {
            torchlevel = 100;
        }

        // Redrawn before sending so the click shows immediately; the server's variable later
        // confirms or replaces the level.
        UpdateTorchImage();

        Sfs2X.Entities.Data.ISFSObject sfso = new Sfs2X.Entities.Data.SFSObject();
        sfso.PutInt("level", torchlevel);
        Network.NetworkManager.Instance.SendPublicMessage("changeTorch", sfso);
    }
    void OnTorchLevelChange(Sfs2X.Entities.Variables.RoomVariable roomVar)
    {
        // The server's value replaces any local change made since.
        torchlevel = roomVar.GetIntValue();
        UpdateTorchImage();
    }

    private void UpdateTorchImage()
    {
        // Only the four known levels change the sprite; any other value leaves the previous sprite
        // in place.
        switch (torchlevel)
        {
            case 0:
                buttonImage.sprite = torchSprite0;
                break;
            case 30:
                buttonImage.sprite = torchSprite30;
                break;
            case 60:
                buttonImage.sprite = torchSprite60;
                break;
            case 100:
                buttonImage.sprite = torchSprite100;
                break;
        }
    }

}
