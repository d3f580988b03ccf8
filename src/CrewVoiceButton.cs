/*
 * Controls a room-wide crew voice switch. Clicking flips a local on/off state, swaps the button
 * sprite and broadcasts a "CrewVoice" public message. Each incoming "CrewVoice" message can set
 * whether this client may speak. The starting state comes from the "cockpit_seat_crew_voice" room
 * variable, and observers get a button that cannot be clicked. Outside tour and race modes the
 * object hides itself after registering its listener.
 */
using Network;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CrewVoiceButton : MonoBehaviour
{
    [SerializeField]
    private Sprite OnSprite;

    [SerializeField]
    private Sprite OffSprite;

    Image buttonIMage;

    bool isSelected;

    bool isOn;

    void Start()
    {
        
        buttonIMage = GetComponent<Image>();

        if (DroneSettings.isObserver)
        {
            GetComponent<Button>().interactable = false;
        }
        else
        {
            GetComponent<Button>().onClick.AddListener(OnButtonCliecked);
        }

        
        var crewVoiceVariable = NetworkManager.Instance.GetRoomVariable("cockpit_seat_crew_voice");
        if (crewVoiceVariable != null)
        {
            // Any value other than 1 means off; if the variable is missing, the default false is
            // kept.
            isOn = crewVoiceVariable.GetIntValue() == 1;
        }
        
        UpdateNormalImage();

        NetworkManager.Instance.AddMessageListener("CrewVoice", OnVoiceUpdate);
        if (!GameStateManager.IsTourMode && !GameStateManager.IsRaceMode)
        {
            // The listener registered above stays registered while the object is inactive, because
            // only OnDestroy removes it.
            gameObject.SetActive(false);
        }

    }

    void OnDestroy()
    {
        NetworkManager.Instance.RemoveMessageListener("CrewVoice", OnVoiceUpdate);
    }

    void OnVoiceUpdate(BaseEvent evt)
    {
        ISFSObject data = (SFSObject)evt.Params["data"];
        Debug.Log("voice " + data.ToJson());
        bool isEnaled = data.GetBool("enabled");
        var requestedCode = data.GetUtfString("code");
        // An empty code applies the change on every receiving client; otherwise only the client
        // whose passcode matches applies it.
        if (requestedCode == "" || requestedCode == DroneSettings.passcodeStr)
        {
            DroneSettings.canSpeak = isEnaled;
            UIMic.UpdateMicIcon();
        }
    }

    public void OnButtonCliecked()
    {
        isOn = !isOn;

        UpdateNormalImage();

        ISFSObject data = new SFSObject();
        // Because the code is empty, every receiver applies the new state under the check in
        // OnVoiceUpdate.
        data.PutUtfString("code", "");
        data.PutBool("enabled", isOn);
        NetworkManager.Instance.SendPublicMessage("CrewVoice", data);
    }


    void UpdateNormalImage()
    {
        if (isOn)
        {
            buttonIMage.sprite = OnSprite;
        }
        else
        {
            buttonIMage.sprite = OffSprite;
        }
    }



}
