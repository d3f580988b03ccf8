/*
 * Turns camera-tilt input from on-screen buttons, UI selection plus a click, a gamepad stick and
 * the arrow keys into tilt commands sent through SmartfoxManager. Each input source only sets the
 * shared flags isTiltUp, isTiltDown, isTiltLeft and isTiltRight. Update reads them at most once
 * every 0.1 seconds, sends ±10 while a direction is held and keeps sending 0 for a while after
 * release. Input is wired only for camera observers or non-observers, while every instance shows
 * the tilt angle reported through SmartfoxManager.screenAngle. OnDestroy removes the subscriptions
 * Start added.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.UI;


public class CameraTiltControl : MonoBehaviour
{
    [SerializeField]
    private GameObject tiltUp;
    [SerializeField]
    private GameObject tiltDown;
    [SerializeField]
    private GameObject tiltReset;

    // 2D joytick images
    [SerializeField]
    private Sprite tiltUpSprite;
    [SerializeField]
    private Sprite tiltUpGamepadSprite;
    [SerializeField]
    private Sprite tiltDownSprite;
    [SerializeField]
    private Sprite tiltDownGamepadSprite;
    [SerializeField]
    private Sprite tiltResetSprite;
    [SerializeField]
    private Sprite tiltResetGamepadSprite;
    [SerializeField]
    private TMPro.TMP_Text tiltText;
    bool isTiltUp;
    bool isTiltUpSelected;
    bool isTiltDown;
    bool isTiltDownSelected;
    int moveUpDown;
    bool isTiltLeft;
    bool isTiltRight;
    Vector2 dpadDirection = Vector2.zero;
    bool gamepadActive;
    /// <summary>
    /// Time.time at which Update last got past its 0.1 second throttle.
    /// </summary>
    float CommandSentTimeStamp;
    /// <summary>
    /// Grows only on throttled passes after vertical tilt is released, and zero commands are sent
    /// while it is below 1. Starting at 1 means no zero commands go out before the first tilt.
    /// </summary>
    float coolTimeVerticle = 1;
    /// <summary>
    /// Same role as coolTimeVerticle, for the horizontal SendTiltH commands.
    /// </summary>
    float coolTimeHorizontal = 1;
    void Start()
    {
        // Only camera observers and non-observers get input handlers; other observers only see the
        // angle text.
        if (DroneSettings.userType == UserType.CAMERA_OBSERVER || !DroneSettings.isObserver)
        {
            EventTrigger trigger1 = tiltUp.AddComponent<EventTrigger>();
            trigger1.triggers.Add(CreateEntry(EventTriggerType.PointerDown, TiltUpEnable));
            trigger1.triggers.Add(CreateEntry(EventTriggerType.PointerUp, TiltUpDisable));
            trigger1.triggers.Add(CreateEntry(EventTriggerType.PointerExit, TiltUpDisable));
            trigger1.triggers.Add(CreateEntry(EventTriggerType.Select, TiltUpSelected));
            trigger1.triggers.Add(CreateEntry(EventTriggerType.Deselect, TiltUpDeselected));
            EventTrigger trigger2 = tiltDown.AddComponent<EventTrigger>();
            trigger2.triggers.Add(CreateEntry(EventTriggerType.PointerDown, TiltDownEnable));
            trigger2.triggers.Add(CreateEntry(EventTriggerType.PointerUp, TiltDownDisable));
            trigger2.triggers.Add(CreateEntry(EventTriggerType.PointerExit, TiltDownDisable));
            trigger2.triggers.Add(CreateEntry(EventTriggerType.Select, TiltDownSelected));
            trigger2.triggers.Add(CreateEntry(EventTriggerType.Deselect, TiltDownDeselected));

            tiltReset.GetComponent<Button>().onClick.AddListener(OnResetTilt);
            // The west gamepad button switches the button sprites between gamepad and touch
            // versions through CheckGamepadStatus.
            RalveLixInputManager.WestButton += CheckGamepadStatus;
            RalveLixInputManager.ClickPresed += ClickPresed;
            RalveLixInputManager.ClickReleased += ClickReleased;
            RalveLixInputManager.leftStickCamera += joystickCamera;
        }
        SmartfoxManager.screenAngle += UpdateScreenAngle;
    }

    public void UpdateScreenAngle(float angle, float pan, float roll, int roomId)
    {
        if (tiltText != null)
        {
            // The cast truncates toward zero, so 12.7 shows as 12 and -3.9 as -3. Pan, roll and
            // roomId are not used.
            tiltText.text = ((int)angle).ToString();
        }
    }

    EventTrigger.Entry CreateEntry(EventTriggerType type, UnityAction call)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        // The lambda discards the event data so that parameterless handlers can be attached to any
        // trigger type.
        entry.callback.AddListener((data) => { call(); });
        return entry;
    }

    void OnDestroy()
    {
        // Uses the same test as Start, so the handlers removed here match the ones added, as long
        // as these settings have not changed in between.
        if (DroneSettings.userType == UserType.CAMERA_OBSERVER || !DroneSettings.isObserver)
        {
            RalveLixInputManager.ClickPresed -= ClickPresed;
            RalveLixInputManager.ClickReleased -= ClickReleased;
            RalveLixInputManager.leftStickCamera -= joystickCamera;
            RalveLixInputManager.WestButton -= CheckGamepadStatus;
        }
        SmartfoxManager.screenAngle -= UpdateScreenAngle;
    }

    private void CheckGamepadStatus()
    {
        // gamepadActive is the inverse of leftStickMovementEnable at the moment the west button
        // fires; when it is true, the gamepad sprites are shown.
        gamepadActive = !RalveLixInputManager.leftStickMovementEnable;
        if (gamepadActive)
        {
            tiltUp.GetComponent<Image>().sprite = tiltUpGamepadSprite;
            tiltDown.GetComponent<Image>().sprite = tiltDownGamepadSprite;
            tiltReset.GetComponent<Image>().sprite = tiltResetGamepadSprite;
        }
        else
        {
            tiltUp.GetComponent<Image>().sprite = tiltUpSprite;
            tiltDown.GetComponent<Image>().sprite = tiltDownSprite;
            tiltReset.GetComponent<Image>().sprite = tiltResetSprite;
        }
    }

    private void OnResetTilt()
    {
        SmartfoxManager.instance.SendTiltReset();
    }

    void joystickCamera(Vector2 dir)
    {
        // A stick y beyond ±0.5 sets the matching flag and anything inside that range clears it.
        // For example, y = 0.7 tilts up and y = 0.3 clears both flags; x is ignored. The flags are
        // shared with keyboard and pointer input, so a stick event can clear a tilt that was
        // started another way.
        if (dir.y > 0.5f)
        {
            if (!isTiltUp)
            {
                isTiltUp = true;
            }
        }
        else
        {
            if (isTiltUp)
            {
                isTiltUp = false;
            }
        }
        if (dir.y < -0.5f)
        {
            if (!isTiltDown)
            {
                isTiltDown = true;
            }
        }
        else
        {
            if (isTiltDown)
            {
                isTiltDown = false;
            }
        }

    }
    void ClickPresed()
    {
        // A click only starts tilting for a button that UI navigation has selected, while
        // ClickReleased clears both directions regardless of selection.
        if (isTiltUpSelected)
        {
            isTiltUp = true;
        }
        if (isTiltDownSelected)
        {
            isTiltDown = true;
        }
    }
    void ClickReleased()
    {
        isTiltUp = false;
        isTiltDown = false;
    }

    public void TiltUpEnable()
    {
        isTiltUp = true;
    }

    public void TiltUpDisable()
    {
        isTiltUp = false;
        // Sends 0 at once instead of waiting for Update, so lifting the pointer or dragging it off
        // the button (PointerExit) stops the tilt right away.
        SmartfoxManager.instance.SendTilt(0);
    }
    void TiltUpSelected()
    {
        isTiltUpSelected = true;
    }
    void TiltUpDeselected()
    {
        isTiltUpSelected = false;
    }
    public void TiltDownEnable()
    {
        isTiltDown = true;
    }
    public void TiltDownDisable()
    {
        isTiltDown = false;
        SmartfoxManager.instance.SendTilt(0);
    }
    void TiltDownSelected()
    {
        isTiltDownSelected = true;
    }
    void TiltDownDeselected()
    {
        isTiltDownSelected = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (DroneSettings.userType == UserType.CAMERA_OBSERVER || !DroneSettings.isObserver)
        {

            // Arrow keys are read only while the user can control and a keyboard exists. A press
            // sets each flag and a release clears it, and left and right come only from here.
            if (DroneSettings.canControl && Keyboard.current != null)
            {
                if (Keyboard.current.upArrowKey.wasPressedThisFrame)
                {
                    isTiltUp = true;
                }
                else if (Keyboard.current.upArrowKey.wasReleasedThisFrame)
                {
                    isTiltUp = false;
                }
                if (Keyboard.current.downArrowKey.wasPressedThisFrame)
                {
                    isTiltDown = true;
                }
                else if (Keyboard.current.downArrowKey.wasReleasedThisFrame)
                {
                    isTiltDown = false;
                }
                if (Keyboard.current.leftArrowKey.wasPressedThisFrame)
                {
                    isTiltLeft = true;
                }
                else if (Keyboard.current.leftArrowKey.wasReleasedThisFrame)
                {
                    isTiltLeft = false;
                }
                if (Keyboard.current.rightArrowKey.wasPressedThisFrame)
                {
                    isTiltRight = true;
                }
                else if (Keyboard.current.rightArrowKey.wasReleasedThisFrame)
                {
                    isTiltRight = false;
                }

            }
            // Throttle: whatever the frame rate, commands go out at most about ten times a second.
            if (Time.time - CommandSentTimeStamp < 0.1f)
            {
                return;
            }

            CommandSentTimeStamp = Time.time;
            // Up wins over down and right over left when both are held. Holding sends ±10 and
            // resets the matching cooldown to 0.
            if (isTiltUp)
            {
                SmartfoxManager.instance.SendTilt(10);
                coolTimeVerticle = 0;
            }
            else if (isTiltDown)
            {
                SmartfoxManager.instance.SendTilt(-10);
                coolTimeVerticle = 0;
            }
            else
            {
                // After release, a zero command goes out on every throttled pass until the counter
                // reaches 1. Only one frame's deltaTime is added per pass, so at 60 fps that takes
                // about 60 passes of 0.0167 s each, roughly six seconds of zero commands.
                if (coolTimeVerticle < 1)
                {
                    coolTimeVerticle += Time.deltaTime;
                    SmartfoxManager.instance.SendTilt(0);

                }
            }
            if (isTiltRight)
            {
                SmartfoxManager.instance.SendTiltH(10);
                coolTimeHorizontal = 0;
            }
            else if (isTiltLeft)
            {
                SmartfoxManager.instance.SendTiltH(-10);
                coolTimeHorizontal = 0;
            }
            else
            {
                // The horizontal cooldown works the same way, using SendTiltH(0).
                if (coolTimeHorizontal < 1)
                {
                    coolTimeHorizontal += Time.deltaTime;
                    SmartfoxManager.instance.SendTiltH(0);
                }
            }
        }
    }
}
