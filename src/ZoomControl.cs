/*
 * Keeps a shared camera zoom value from 0 to 100 in step with other users through "zoom" public
 * messages sent via NetworkManager. Local changes from the slider, zoom buttons, gamepad clicks,
 * two-finger pinch and scroll wheel all go through SendZoomCommand, while incoming messages only
 * move the slider. Zoom input is wired up only for camera observers or non-observers in free
 * flight, tourism or discovery mode, and a "feautures" room variable can then show or hide it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Network;
using TMPro;
using Sfs2X.Entities.Variables;

public class ZoomControl : MonoBehaviour
{
    /// <summary>
    /// Raised after every send with the whole-number zoom value, for listeners in the same client.
    /// </summary>
    public static System.Action<int> zoomUpdate;
    [SerializeField]
    private Slider zoomSlider;

    public GameObject zoomParent;

    public GameObject zoomInObject;
    public GameObject zoomOutObject;
    public GameObject resetObject;
    public Text zoomDisplayText;

    [SerializeField]
    Sprite ZoomInSprite;
    [SerializeField]
    Sprite ZoomInGamepadSprite;
    [SerializeField]
    Sprite ZoomOutSprite;
    [SerializeField]
    Sprite ZoomOutGamepadSprite;
    [SerializeField]
    Sprite ZoomResetSprite;
    [SerializeField]
    Sprite ZoomResetGamepadSprite;


    float resetTime = 3;
    bool resetActive = false;

    bool isOnZoomInSelected = false;
    bool isOnZoomOutSelected = false;

    bool gamepadActive = false;

    public TMP_Text zoomText;

    private float zoomValue;
    /// <summary>
    /// 1 while the slider is being dragged and 0 otherwise; it is sent as the "s" field.
    /// </summary>
    private int zoomActive;

    private void Start()
    {
        // Observers see the slider but cannot drag it; they still follow remote values through the
        // zoom message listener.
        if (DroneSettings.userType == UserType.OBSERVER|| DroneSettings.userType == UserType.PUBLIC_OBSERVER)
        {
            zoomSlider.interactable = false;
        }
        zoomSlider.gameObject.SetActive(true);

        if (DroneSettings.userType == UserType.CAMERA_OBSERVER || !DroneSettings.isObserver)
        {
            if (GameStateManager.gameMode == GameStateManager.FreeFlightMode || GameStateManager.gameMode == GameStateManager.TourismMode || GameStateManager.gameMode == GameStateManager.DiscoveryMode)
            {
                zoomParent.SetActive(true);

                // Adds a new EventTrigger that maps a click to a zoom step, and select or deselect
                // to the flags that ClickPresed reads.
                EventTrigger trigger = zoomInObject.AddComponent<EventTrigger>();
                trigger.triggers.Add(CreateEntry(EventTriggerType.PointerClick, OnZoomInClick));
                trigger.triggers.Add(CreateEntry(EventTriggerType.Select, OnZoomInSelected));
                trigger.triggers.Add(CreateEntry(EventTriggerType.Deselect, OnZoomInDeselected));

                EventTrigger trigger2 = zoomOutObject.AddComponent<EventTrigger>();
                trigger2.triggers.Add(CreateEntry(EventTriggerType.PointerClick, OnZoomOutClick));
                trigger2.triggers.Add(CreateEntry(EventTriggerType.Select, OnZoomOutSelected));
                trigger2.triggers.Add(CreateEntry(EventTriggerType.Deselect, OnZoomOutDeselected));

                resetObject.GetComponent<Button>().onClick.AddListener(OnZoomReset);
                RalveLixInputManager.WestButton += CheckGamepadStatus;
                RalveLixInputManager.ClickPresed += ClickPresed;
                RoomVariable roomVar = NetworkManager.Instance.GetRoomVariable("feautures");
                // Applies an already-set room variable at once, before listening for changes.
                if (roomVar != null)
                {
                    OnRoomVarUpdate(roomVar);
                }
                NetworkManager.Instance.AddVariableListener("feautures", OnRoomVarUpdate);
            }
            else
            {
                zoomParent.SetActive(false);
                zoomSlider.gameObject.SetActive(false);
            }

        }
        // Registered for every user type, so observers also receive zoom changes.
        NetworkManager.Instance.AddMessageListener("zoom", OnZoomUpdate);
    }

    void OnDestroy()
    {

        // Input and room-variable listeners are removed only in those three modes and only when
        // the user is not an observer; the zoom message listener is always removed.
        if (GameStateManager.gameMode == GameStateManager.FreeFlightMode || GameStateManager.gameMode == GameStateManager.TourismMode || GameStateManager.gameMode == GameStateManager.DiscoveryMode)
        {
            if (!DroneSettings.isObserver)
            {

                RalveLixInputManager.WestButton -= CheckGamepadStatus;
                RalveLixInputManager.ClickPresed -= ClickPresed;
                NetworkManager.Instance.RemoveVariableListener("feautures", OnRoomVarUpdate);
            }
        }
        NetworkManager.Instance.RemoveMessageListener("zoom", OnZoomUpdate);
    }


    private void OnRoomVarUpdate(RoomVariable roomVar)
    {
        // The "zoom" entry of the room's SFSObject is 1 to show the buttons and slider; any other
        // value hides both.
        int zoomEnabled = roomVar.GetSFSObjectValue().GetInt("zoom");
        zoomParent.SetActive(zoomEnabled == 1);

        zoomSlider.gameObject.SetActive(zoomEnabled == 1);
    }

    public void OnZoomUpdate(BaseEvent evt)
    {
        ISFSObject dataObject = (SFSObject)evt.Params["data"];
        // Assigning zoomSlider.value raises the slider's value-changed event when the value
        // differs.
        zoomValue = dataObject.GetInt("val");
        zoomSlider.value = zoomValue;
    }

    public void OnSliderValueChange(float val)
    {
        // Truncated to a whole number, e.g. 42.7 becomes 42 and shows "42%". Sends only while
        // dragging, so slider changes made by code or by remote messages are not sent from here.
        zoomValue = (int)val;
        zoomText.text = zoomValue.ToString() + "%";
        if(zoomActive==1)
        {
            SendZoomCommand();
        }
    }

    public void OnSliderPointerUp()
    {
        // Cleared before sending, so the final message of a drag carries an s of 0.
        zoomActive = 0;
        SendZoomCommand();
    }

    public void OnSliderPointerDown()
    {
        zoomActive = 1;
    }

    public void SendZoomCommand()
    {
        ISFSObject dataObject = new SFSObject();
        dataObject.PutInt("val", (int)zoomValue);
        dataObject.PutInt("s", zoomActive);
        NetworkManager.Instance.SendPublicMessage("zoom", dataObject);
        zoomUpdate?.Invoke((int)zoomValue);
    }

    private void Update()
    {
        // Replay rooms skip all zoom input.
        if (DroneSettings.isReplayRoom)
        {
            return;
        }
        if (resetActive)
        {
            resetTime -= Time.deltaTime;
            if(resetTime<0)
            {
                resetActive = false;
            }
        }

        if (DroneSettings.userType == UserType.OBSERVER || DroneSettings.userType == UserType.PUBLIC_OBSERVER)
        {
            return;
        }

        if(Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            // Pinching inward makes the previous distance larger, so the value drops; e.g. fingers
            // moving from 300 to 350 pixels apart give a difference of -50 and add 5. A message is
            // sent every frame while two touches are down, even without movement.
            zoomValue = Mathf.Clamp(zoomValue - deltaMagnitudeDiff * 0.1f, 0, 100); 

            zoomSlider.value = zoomValue;
            SendZoomCommand();

        }else
        {
            float axis = Input.GetAxis("Mouse ScrollWheel");
            if (axis > 0 || axis < 0)
            {
                // Each scroll unit changes zoom by 5, e.g. an axis of 0.1 adds 0.5, and the result
                // is clamped to 0 through 100.
                zoomValue = Mathf.Clamp(zoomValue+(axis * 5),0,100);
                zoomSlider.value = zoomValue;
                SendZoomCommand();
            }
        }

    }

    public void OnZoomReset()
    {
        zoomValue = 0;
        zoomSlider.value = zoomValue;
        SendZoomCommand();

    }

    public void OnZoomInClick()
    {
        zoomValue += 10;
        // Steps of 10 are capped at 100, e.g. 95 becomes 100.
        if (zoomValue >= 100)
        {
            zoomValue = 100;
        }

        zoomSlider.value = zoomValue;
        SendZoomCommand();
    }

    private void OnZoomInSelected()
    {
        isOnZoomInSelected = true;
    }

    private void OnZoomInDeselected()
    {
        isOnZoomInSelected = false;
    }

    public void OnZoomOutClick()
    {
        zoomValue -= 10;
        // Floored at 0, e.g. 5 becomes 0.
        if (zoomValue <= 0)
        {
            zoomValue = 0;
        }
        zoomSlider.value = zoomValue;
        SendZoomCommand();
        Debug.Log("OnZoomOutUp");
    }

    private void OnZoomOutSelected()
    {
        isOnZoomOutSelected = true;
    }

    private void OnZoomOutDeselected()
    {
        isOnZoomOutSelected = false;
    }

    private void ClickPresed()
    {
        // Both steps run if both flags are set, so one press can zoom in and then out.
        if(isOnZoomInSelected)
        {
            OnZoomInClick();
        }
        if(isOnZoomOutSelected)
        {
            OnZoomOutClick();
        }
    }

    void CheckGamepadStatus()
    {
        // Gamepad sprites are shown when left-stick movement is disabled; this check runs on each
        // west button event.
        gamepadActive = !RalveLixInputManager.leftStickMovementEnable;
        if(gamepadActive)
        {
            zoomInObject.GetComponent<Image>().sprite = ZoomInGamepadSprite;
            zoomOutObject.GetComponent<Image>().sprite = ZoomOutGamepadSprite;
            resetObject.GetComponent<Image>().sprite = ZoomResetGamepadSprite;
        }else
        {
            zoomInObject.GetComponent<Image>().sprite = ZoomInSprite;
            zoomOutObject.GetComponent<Image>().sprite = ZoomOutSprite;
            resetObject.GetComponent<Image>().sprite = ZoomResetSprite;
        }
    }

    EventTrigger.Entry CreateEntry(EventTriggerType type, UnityEngine.Events.UnityAction call)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry() { eventID = type };
        // Wraps a parameterless action so that the event data argument is ignored.
        entry.callback.AddListener((data) => { call(); });
        return entry;
    }
}
