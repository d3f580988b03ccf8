/*
 * Turns joystick, stick and keyboard input into drone commands. Start wires it to SmartfoxManager
 * control and status events and to RalveLixInputManager stick events, which store dead-zoned
 * vectors in fields. Every 0.1 s, once takeoff has happened and controls are enabled, Update sends
 * the keyboard command, then a command mixed from the on-screen joystick and the sticks, and
 * publishes the joystick position as an "inputDisk" message. Users without control instead ease
 * their joystick toward the position received from those messages.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.XR;

public class InputCommands : MonoBehaviour
{
    VRDraggable joystickDrag;
    bool isControlsEnable;
    [SerializeField] RectTransform joystick;
    [SerializeField] RectTransform thumbPos;

    /// <summary>
    /// Seconds since the last input pass; Update acts once it reaches 0.1.
    /// </summary>
    float inputCheckTime;
    bool touchActive;
    public Vector2 left;
    public Vector2 right;
    public float missionTime;
    private bool isRaceStarted;
    [SerializeField] public GameObject controlObject;

    Vector2 keyboardLeft = Vector2.zero;
    Vector2 keyboardRight = Vector2.zero;
    private bool useThumStick;
    public Vector2 leftKeyboard;
    public Vector2 rightKeyboard;
    private InputDevice rightHandDevice;
    private InputDevice leftHandDevice;

    Vector2 targetDiskPosition = Vector2.zero;
    public static InputCommands instance;
    /// <summary>
    /// Counts consecutive all-zero sends. Once it passes 2 the zero command is skipped, so a
    /// release sends two neutral commands and then stops until input returns.
    /// </summary>
    int coolDownCount;
    int coolDownCountKeyboard;
    bool isDiskActive;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        SmartfoxManager.instance.inputDiskUpdate += OnReceiveDisk;
        SmartfoxManager.instance.onTakeOff += OnTakeOff;
        SmartfoxManager.instance.onControlStatus += OnControlStatus;
        EventManager.Instance.AddListener<CommandsStatus>(SetControlsActive);
        SetControlsActive(SmartfoxManager.instance.isControlsEnabled);
        RalveLixInputManager.leftStickMovement += LeftStick;
        RalveLixInputManager.rightStick += RightStick;
        RalveLixInputManager.leftStickKeyboard += LeftStickKeyboard;
        RalveLixInputManager.rightStickKeyboard += RightStickKeyboard;
        SmartfoxManager.OnAdminUpate += AdminUpdate;
        // The thumb indicator is shown only when ConfigLoader.rightStick is set and the user is
        // not a CAMERA_OBSERVER.
        if (!ConfigLoader.rightStick || DroneSettings.userType == UserType.CAMERA_OBSERVER)
        {
            thumbPos.parent.gameObject.SetActive(false);
        }
        else
        {
            thumbPos.parent.gameObject.SetActive(true);
        }
        SmartfoxManager.onControlChanged += OnControlChanged;
    }
    private void OnDestroy()
    {
        SmartfoxManager.instance.inputDiskUpdate -= OnReceiveDisk;
        SmartfoxManager.instance.onTakeOff -= OnTakeOff;
        SmartfoxManager.instance.onControlStatus -= OnControlStatus;
        RalveLixInputManager.leftStickMovement -= LeftStick;
        RalveLixInputManager.rightStick -= RightStick;
        EventManager.Instance.RemoveListener<CommandsStatus>(SetControlsActive);
        SmartfoxManager.OnAdminUpate -= AdminUpdate;
        SmartfoxManager.onControlChanged -= OnControlChanged;
        RalveLixInputManager.leftStickKeyboard -= LeftStickKeyboard;
        RalveLixInputManager.rightStickKeyboard -= RightStickKeyboard;
    }

    private void OnControlChanged(int userControl)
    {
        joystick.GetComponent<VRDraggable>().ResetDrag();
        if (DroneSettings.canControl)
        {
            // Reset so the new controller's first neutral commands go out instead of staying
            // suppressed.
            coolDownCount = 0;
        }
    }
    private void AdminUpdate(bool active)
    {
        if (active)
        {
            // Reactivation restores the server's controls flag rather than forcing controls on.
            SetControlsActive(SmartfoxManager.instance.isControlsEnabled);
        }
        else
        {
            SetControlsActive(false);
        }
    }
    public void OnTakeOff()
    {
        missionTime = 0;
    }
    public void OnControlStatus(ISFSObject sfso)
    {
        // Only "s" equal to 1 enables; any other value disables.
        int sta = sfso.GetInt("s");
        SetControlsActive(sta == 1);
    }

    private void SetControlsActive(IEvent statusEvent)
    {
        bool enable = ((CommandsStatus)statusEvent).isEnabled;
        SetControlsActive(enable);
    }
    public void SetControlsActive(bool enable)
    {
        Debug.Log("Controls " + enable);
        // Latches true once after takeoff, outside discovery mode and for non-crew users; nothing
        // here resets it.
        if (GameStateManager.gameMode != GameStateManager.DiscoveryMode && !isRaceStarted && SmartfoxManager.instance.isTakeOff && !DroneSettings.isCrew)
        {
            isRaceStarted = true;
        }

        // The drag is reset only when controls go from disabled to enabled, not on repeated
        // enables.
        if (!isControlsEnable & enable)
        {
            joystick.GetComponent<VRDraggable>().ResetDrag();
        }
        isControlsEnable = enable;
        controlObject.SetActive(isControlsEnable);
    }

    private void KeyboardControls()
    {
        // Stick values are scaled to whole numbers, so 0.5 becomes 50; the right stick's y is
        // negated.
        int startX = (int)(leftKeyboard.x * 100);
        int startY = (int)(leftKeyboard.y * 100);

        int deriX = (int)(rightKeyboard.x * 100);
        int deriY = (int)(-rightKeyboard.y * 100);

        int xValue = startX;
        int yValue = startY;

        int cxValue = deriX;
        int cyValue = deriY;
        if (DroneSettings.canControl && SmartfoxManager.instance.myRoom != null)
        {
            // Applies the same two-send limit on neutral input as coolDownCount, counted
            // separately for the keyboard path.
            if (yValue == 0 && xValue == 0 && cxValue == 0 && cyValue == 0)
            {
                coolDownCountKeyboard++;
                if (coolDownCountKeyboard > 2)
                {
                    return;
                }
            }
            else
            {
                coolDownCountKeyboard = 0;
            }
            // Gimbal users send only the first two values; the third and fourth are zeroed.
            if (DroneSettings.isGimbal)
            {
                cxValue = 0;
                cyValue = 0;
            }
            // The last argument is false only when both SeatModeControl.isLocalFullControl and
            // SmartfoxManager.isFullControl are true.
            SmartfoxManager.instance.SendCommandMulti(xValue, yValue, cxValue, cyValue, !SeatModeControl.isLocalFullControl || !SmartfoxManager.isFullControl);
        }   

    }
    void Update()
    {
        if(!DroneSettings.canControl)
        {
            // Users without control close 20% of the remaining gap per frame toward the position
            // from OnReceiveDisk. This runs before the takeoff check, so it continues even when
            // sending is off.
            joystick.localPosition = Vector3.Lerp(joystick.localPosition,targetDiskPosition,0.2f);
        }

        if (!SmartfoxManager.instance.isTakeOff || !SmartfoxManager.instance.isControlsEnabled || !isControlsEnable)
            return;

        Vector2 actual = Vector2.zero;

        Vector2 actualThumb = Vector2.zero;
        // The timer advances only while sending is possible, and the keyboard path shares this 0.1
        // s rate.
        inputCheckTime += Time.deltaTime;
        if (inputCheckTime < 0.1f)
        {
            return;
        }
        inputCheckTime = 0;

        KeyboardControls();

        Vector2 pos = joystick.localPosition;



        // The joystick offset is clamped to ±200 so that halving it below yields values within
        // ±100.
        if (pos.x > 200)
        {
            pos.x = 200;
        }

        if (pos.x < -200)
        {
            pos.x = -200;
        }

        if (pos.y > 200)
        {
            pos.y = 200;
        }

        if (pos.y < -200)
        {
            pos.y = -200;
        }

        // actual stays zero here, so xPos and yPos are 0, and the dead-zone and ±100 clamps leave
        // xValue and yValue at 0.
        float xPos = actual.y;
        float yPos = actual.x;
        if (DroneSettings.canControl)
        {
            // Scales the thumb vector by 31 for display, the same factor OnReceiveDisk uses.
            thumbPos.localPosition = actualThumb * 31;
        }


        int yValue = (int)(yPos * 150);
        int xValue = (int)(xPos * 150);
        if (Mathf.Abs(yValue) < 20)
        {
            yValue = 0;
        }
        if (Mathf.Abs(xValue) < 20)
        {
            xValue = 0;
        }

        yValue = yValue > 100 ? 100 : yValue;
        yValue = yValue < -100 ? -100 : yValue;

        xValue = xValue > 100 ? 100 : xValue;
        xValue = xValue < -100 ? -100 : xValue;

        // cxValue and sYValue come from the joystick, e.g. pos (150, -80) gives 75 and -40;
        // cValue2 and cyValue come from xValue and yValue.
        int cxValue = (int)(pos.x / 2);
        int cyValue = -xValue;
        int cValue2 = yValue;
        int sYValue = (int)(pos.y / 2);
        int lX = (int)(left.x * 100);
        int lY = (int)(left.y * 100);
        int rX = (int)(right.x * 100);
        int rY = (int)(right.y * 100);
        // Each stick replaces the joystick value on its channel when its magnitude is larger:
        // left.x 0.9 gives 90, which beats 75. The right stick's y is negated, as in the keyboard
        // path.
        if (Mathf.Abs(lX) > Mathf.Abs(cxValue))
        {
            cxValue = lX;
        }

        if (Mathf.Abs(lY) > Mathf.Abs(sYValue))
        {
            sYValue = lY;
        }

        if (Mathf.Abs(rX) > Mathf.Abs(cValue2))
        {
            cValue2 = rX;
        }

        if (Mathf.Abs(rY) > Mathf.Abs(cyValue))
        {
            cyValue = -rY;
        }
        if (DroneSettings.canControl && SmartfoxManager.instance.myRoom != null)
        {
            if (sYValue == 0 && cxValue == 0 && cValue2 == 0 && cyValue == 0)
            {
                coolDownCount++;
                if (coolDownCount > 2)
                {
                    return;
                }
            }
            else
            {
                coolDownCount = 0;
            }
            if (DroneSettings.isGimbal)
            {
                cValue2 = 0;
                cyValue = 0;
            }
            SmartfoxManager.instance.SendCommandMulti(cxValue, sYValue, cValue2, cyValue, !SeatModeControl.isLocalFullControl || !SmartfoxManager.isFullControl);


            // Published on every send so users without control can mirror this joystick and thumb.
            var data = new SFSObject();
            data.PutFloat("x", joystick.localPosition.x);
            data.PutFloat("y", joystick.localPosition.y);
            data.PutFloat("tx",actualThumb.x);
            data.PutFloat("ty",actualThumb.y);

            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("inputDisk", data));
        }



    }

    public void OnDiskEnable()
    {
        isDiskActive = true;
    }
    public void OnDiskDisable()
    {
        isDiskActive = false;
        if (DroneSettings.canControl)
        {
            // Publishing zeros on release sends other users' disks back to centre.
            var data = new SFSObject();
            data.PutFloat("x", 0);
            data.PutFloat("y", 0);
            data.PutFloat("tx", 0);
            data.PutFloat("ty", 0);

            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("inputDisk", data));
        }

    }
    public void OnReceiveDisk(ISFSObject sfso)
    {
        targetDiskPosition = new Vector2(sfso.GetFloat("x"), sfso.GetFloat("y"));
        // The thumb moves at once. The joystick moves only through targetDiskPosition in Update,
        // and only for users without control.
        thumbPos.localPosition = new Vector2(sfso.GetFloat("tx"), sfso.GetFloat("ty")) * 31;
    }

    private void LeftStick(Vector2 dir)
    {
        // Magnitudes up to 0.15 count as zero: (0.1, 0.1) has a magnitude of about 0.14 and is
        // dropped.
        if (dir.magnitude > 0.15f)
        {
            left = dir;
        }
        else
        {
            left = Vector2.zero;
        }
    }
    private void RightStick(Vector2 dir)
    {
        if (dir.magnitude > 0.15f)
        {
            right = dir;
        }
        else
        {
            right = Vector2.zero;
        }
    }
    private void LeftStickKeyboard(Vector2 dir)
    {
        if (dir.magnitude > 0.15f)
        {
            leftKeyboard = dir;
        }
        else
        {
            leftKeyboard = Vector2.zero;
        }
    }
    private void RightStickKeyboard(Vector2 dir)
    {
        if (dir.magnitude > 0.15f)
        {
            rightKeyboard = dir;
        }
        else
        {
            rightKeyboard = Vector2.zero;
        }
    }
    /// <summary>
    /// Returns whichever vector is longer, comparing squared magnitudes to avoid a square root; a
    /// wins ties.
    /// </summary>
    static Vector2 CalculateAbsMax(Vector2 a, Vector2 b)
    {

        float aSqr = a.sqrMagnitude;
        float bSqr = b.sqrMagnitude;
        if (aSqr >= bSqr)
        {
            return a;
        }
        return b;
    }
}
