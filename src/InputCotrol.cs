/*
 * Turns joystick and button input into drone command strings and sends them through
 * SmartfoxManager. It also tracks takeoff and landing state, plays feedback sounds and animates
 * the seat's joystick models. Awake publishes the component as the static instance and sets
 * whether the joysticks start enabled, based on the drone type. The single-command methods send a
 * code while a stick is past ±0.5 and one centered code on release. The Mixed methods instead
 * return a combined string for the caller to send. Coroutines block isInputActive for a fixed
 * number of seconds around landing. A static helper converts a rotation into clamped axis values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InputCotrol : MonoBehaviour
{
    public GameObject takeoffObject;
    public ToggleButton takeOffToggle;
    public Text toggleText;
    public Text statusText;
    public GameObject mobileInputObject;
    public GameObject mobileJoystick;
    public Image mobileJoystickImage;
    public GameObject jumpButtonObject;
    public Camera virtualCamera;
    public RenderTexture virtualTexture;
    public MeshRenderer targetRenderer;
    public bool isSendCommands = true;
    public Transform joystick1Trans;
    public Transform joystick2Trans;
    public GameObject joystick1Glow;
    public GameObject joystick2Glow;

    public float moveSpeed = 5;
    public float rotateSpeed = 10;

    /// <summary>
    /// True while the drone is considered airborne. JumpPressed sets it. Landing, take-off failure,
    /// OnLand and OnEnable clear it.
    /// </summary>
    public bool takeOff;

    /// <summary>
    /// Toggled by SwitchJoystick; the toggle also moves the glow between the two seat joysticks.
    /// </summary>
    [HideInInspector]
    public bool joystickOneEnabled = true;
    float prevH = 0;
    float prevV = 0;

    bool isLive;
    public AudioClip landClip;
    public AudioClip takeoffClip;

    public AudioClip rotate_centeredClip;
    public AudioClip rotate_leftClip;
    public AudioClip rotate_rightClip;

    public AudioClip move_centeredClip;
    public AudioClip move_upClip;
    public AudioClip move_downClip;

    public AudioClip sideways_centeredClip;
    public AudioClip move_leftClip;
    public AudioClip move_righClip;

    public AudioClip motion_centeredClip;
    public AudioClip motion_forwardClip;
    public AudioClip motion_backwardClip;

    /// <summary>
    /// Command codes passed to SmartfoxManager.SendCommand. The Mixed builders write the same
    /// prefixes by hand, adding ':value' magnitudes.
    /// </summary>
    public const string home = "nh_start";
    public const string land = "t0";                    // Motor Off
    public const string takeoff = "t1";                 // Motor On

    public const string rotate_centered = "er0";        // "er0",stop rotating
    public const string rotate_left = "er1";            // "er1",Counter Clock Wise
    public const string rotate_right = "er2";           // "er2",Clock Wise

    public const string move_centered = "ea0";          // "ea0",stop vertical movement
    public const string move_up = "ea1";                // "ea1",Vertical Up
    public const string move_down = "ea2";              // "ea2",Vertical Down

    public const string sideways_centered = "es0";  // "es0",stop sideway movement
    public const string move_left = "es1";          // "es1",sideway left move
    public const string move_right = "es2";         // "es2",sideway right move

    public const string motion_centered = "em0";    // "em0",stop motion
    public const string motion_forward = "em1";     //Forward motion
    public const string motion_backward = "em2";    //Backward motion

    /// <summary>
    /// Set by Awake, so with several instances the last one to wake is the one published.
    /// </summary>
    public static InputCotrol instance;
    /// <summary>
    /// Each flag records that an axis is off center. Release then sends its centered code once, not
    /// every frame.
    /// </summary>
    [HideInInspector]
    public bool rotationActive, motionActive, moveyActive, moveSideActive, centerActive;

    float inputCheckTime = 0;

    /// <summary>
    /// Cleared during takeoff and landing. Restored by the landing coroutine, OnCommandsEnable,
    /// DisableInput or OnEnable.
    /// </summary>
    [HideInInspector]
    public bool isInputActive = false;
    /// <summary>
    /// Reset to zero by every joystick update, by JumpPressed and by OnEnable.
    /// </summary>
    float idleTime;

    [HideInInspector]
    public bool enableJoySticks = false;

    bool touchActive;

    /// <summary>
    /// Flying drones start with joysticks disabled and a 0.25 engine minimum volume; all other
    /// drone types start with joysticks enabled.
    /// </summary>
    void Awake()
    {
        isLive = true;
        instance = this;
        isSendCommands = true;
        if (DroneSettings.IsFly())
        {
            enableJoySticks = false;
            DroneEngineSound.minVolume = 0.25f;
        }
        else
        {
            enableJoySticks = true;
        }
    }

    public void OnLand()
    {
        takeOff = false;
        enableJoySticks = false;
    }

    /// <summary>
    /// Waits five seconds, then drops the engine minimum volume on DroneSoundManager to zero.
    /// </summary>
    IEnumerator StopEngineSound()
    {
        yield return new WaitForSeconds(5);
        DroneSoundManager.instace.minVolume = 0;
    }
    public void OnCommandsEnable()
    {
        isInputActive = true;
        enableJoySticks = true;
    }

    /// <summary>
    /// Blocks input for five seconds, then re-enables input and joysticks.
    /// </summary>
    IEnumerator DisableInput()
    {
        isInputActive = false;
        yield return new WaitForSeconds(5);
        isInputActive = true;
        enableJoySticks = true;
        DroneSettings.IsDrive();
    }

    /// <summary>
    /// Blocks input for two seconds after a land command. Both landing paths start it.
    /// </summary>
    IEnumerator DisableInputOnLanding()
    {
        isInputActive = false;
        yield return new WaitForSeconds(2);
        isInputActive = true;
    }
    /// <summary>
    /// Each enable resets the component to grounded and active. It needs SmartfoxManager.instance
    /// to exist already, because it subscribes there. The jump button is only shown when a mobile
    /// joystick image is assigned.
    /// </summary>
    private void OnEnable()
    {
        isLive = true;
        takeOff = false;
        if (mobileJoystickImage != null)
        {
            mobileJoystickImage.enabled = false;
            jumpButtonObject.SetActive(true);
        }
        isInputActive = true;
        idleTime = 0;
        SmartfoxManager.instance.onTakeOffFailed += OnTakeOffFailed;
    }

    /// <summary>
    /// Unsubscribing here pairs with OnEnable, so repeated enable cycles do not stack handlers.
    /// </summary>
    private void OnDisable()
    {
        SmartfoxManager.instance.onTakeOffFailed -= OnTakeOffFailed;
    }

    #region Mixed_InputControls-----------

    /// <summary>
    /// Builds a full command string for the rotate/vertical stick, with sideways and forward motion
    /// fixed at zero. Magnitude is |axis*10| truncated, minus joystickThresold, capped at 9.
    /// Example with threshold 2 and a factor below 0.75: h=0.75, v=-0.9 gives hVal 5 and vVal 7,
    /// producing "es0:0;ea1:7;em0:0;er2:5". Negative v means up (ea1). The rotation entry is last
    /// and has no trailing semicolon.
    /// </summary>
    public string UpdateJoystickOneMixed(float h, float v)
    {
        int hVal = Mathf.Abs((int)(h * 10));
        int vVal = Mathf.Abs((int)(v * 10));

        hVal -= DroneSettings.joystickThresold;
        vVal -= DroneSettings.joystickThresold;

        if (hVal >= 9)
            hVal = 9;
        if (vVal >= 9)
            vVal = 9;

        string commandString = "es0:0;";

        if (v < -DroneSettings.joystickThresoldFacter)
        {
            moveyActive = true;
            commandString = commandString + "ea1:" + vVal.ToString() + ";";
        }
        else if (v > DroneSettings.joystickThresoldFacter)
        {
            moveyActive = true;
            commandString = commandString + "ea2:" + vVal.ToString() + ";";
        }
        else
        {
            moveyActive = false;

            commandString = commandString + "ea0:" + 0 + ";";
        }

        commandString = commandString + "em0:0;";

        if (h < -DroneSettings.joystickThresoldFacter)
        {
            commandString = commandString + "er1:" + hVal.ToString() + "";
            rotationActive = true;
        }
        else if (h > DroneSettings.joystickThresoldFacter)
        {
            commandString = commandString + "er2:" + hVal.ToString() + "";
            rotationActive = true;
        }
        else
        {
            rotationActive = false;
            commandString = commandString + "er0:" + 0;
        }
        idleTime = 0;
        return commandString;
    }
    /// <summary>
    /// Companion builder for the sideways/forward stick, with vertical and rotation fixed at zero.
    /// Unlike stick one, positive v maps to em1 (forward). Example with threshold 0 and a factor
    /// below 0.3: h=-0.4, v=0.3 gives "es1:4;ea0:0;em1:3;er0:0".
    /// </summary>
    public string UpdateJoystickTwoMixed(float h, float v)
    {
        int hVal = Mathf.Abs((int)(h * 10));
        int vVal = Mathf.Abs((int)(v * 10));

        hVal -= DroneSettings.joystickThresold;
        vVal -= DroneSettings.joystickThresold;
        if (hVal >= 9)
            hVal = 9;
        if (vVal >= 9)
            vVal = 9;

        string commandString = "";

        if (h < -DroneSettings.joystickThresoldFacter)
        {
            moveSideActive = true;
            commandString = commandString + "es1:" + hVal.ToString() + ";";
        }
        else if (h > DroneSettings.joystickThresoldFacter)
        {
            moveSideActive = true;
            commandString = commandString + "es2:" + hVal.ToString() + ";";
        }
        else
        {
            moveSideActive = false;
            commandString = commandString + "es0:" + 0 + ";";
        }
        commandString = commandString + "ea0:0;";

        if (v > DroneSettings.joystickThresoldFacter)
        {
            commandString = commandString + "em1:" + vVal.ToString() + ";";
            motionActive = true;
        }
        else if (v < -DroneSettings.joystickThresoldFacter)
        {
            commandString = commandString + "em2:" + vVal.ToString() + ";";
            motionActive = true;
        }
        else
        {
            commandString = commandString + "em0:" + 0 + ";";
            motionActive = false;
        }
        commandString = commandString + "er0:0";

        idleTime = 0;
        return commandString;
    }

    #endregion

    /// <summary>
    /// While the stick is past ±0.5, the direction code is sent on every call, not just once. The
    /// centered code goes out only on the first call after release, guarded by rotationActive or
    /// moveyActive.
    /// </summary>
    void UpdateJoystickOne(float h, float v)
    {
        if (h < -0.5f)
        {
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(rotate_left);

            rotationActive = true;
        }
        else if (h > 0.5f)
        {
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(rotate_right);
            rotationActive = true;
        }
        else if (rotationActive)
        {
            rotationActive = false;
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(rotate_centered);
            h = 0;
        }
        if (v < -0.5f)
        {
            moveyActive = true;
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(move_up);
        }
        else if (v > 0.5f)
        {
            moveyActive = true;
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(move_down);
        }
        else if (moveyActive)
        {
            moveyActive = false;

            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(move_centered);
        }
        idleTime = 0;
    }
    /// <summary>
    /// Clamps both axes to [-1, 1] and tilts the seat's first joystick model by up to 45 degrees.
    /// For example, v=1, h=-0.5 gives angles (-45, 0, -22.5). Glow mode 3 applies only when both
    /// axes are exactly zero; otherwise mode 1.
    /// </summary>
    public void AnimateJoysticOne(float h, float v)
    {
        if (h > 1)

            h = 1;
        else if (h < -1)

            h = -1;

        if (v > 1)
            v = 1;
        else if (v < -1)
            v = -1;

        DroneModelManager.instance.currentSeat.joystick1Trans.localEulerAngles = new Vector3(-45 * v, 0, 45 * h);

        if (v == 0 && h == 0)
        {
            DroneModelManager.instance.currentSeat.GlowJoystic1(3);
        }
        else
        {
            DroneModelManager.instance.currentSeat.GlowJoystic1(1);
        }
    }
    /// <summary>
    /// Same threshold and release pattern as UpdateJoystickOne, for sideways and forward/back
    /// motion. Here positive v sends forward.
    /// </summary>
    public void UpdateJoystickTwo(float h, float v)
    {
        if (h < -0.5f)
        {
            moveSideActive = true;
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(move_left);
        }
        else if (h > 0.5f)
        {
            moveSideActive = true;
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(move_right);
        }
        else if (moveSideActive)
        {
            moveSideActive = false;
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(sideways_centered);
        }
        if (v > 0.5f)
        {
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(motion_forward);
            motionActive = true;
        }
        else if (v < -0.5f)
        {
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(motion_backward);
            motionActive = true;
        }
        else if (motionActive)
        {
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(motion_centered);
            motionActive = false;
        }
        idleTime = 0;
    }

    /// <summary>
    /// Mirror of AnimateJoysticOne for the seat's second joystick model and its glow.
    /// </summary>
    public void AnimateJoysticTwo(float h, float v)
    {
        if (h > 1)

            h = 1;
        else if (h < -1)

            h = -1;

        if (v > 1)
            v = 1;
        else if (v < -1)
            v = -1;

        DroneModelManager.instance.currentSeat.joystick2Trans.localEulerAngles = new Vector3(-45 * v, 0, 45 * h);

        if (v == 0 && h == 0)
        {
            DroneModelManager.instance.currentSeat.GlowJoystic2(3);
        }
        else
        {
            DroneModelManager.instance.currentSeat.GlowJoystic2(1);
        }
    }
    /// <summary>
    /// Only non-drive drones switch joysticks; each call flips which seat joystick shows its glow.
    /// </summary>
    public void SwitchJoystick()
    {
        if (!DroneSettings.IsDrive())
        {
            joystickOneEnabled = !joystickOneEnabled;
            if (joystickOneEnabled)
            {
                DroneModelManager.instance.currentSeat.joystick1Glow.SetActive(true);
                DroneModelManager.instance.currentSeat.joystick2Glow.SetActive(false);
            }
            else
            {
                DroneModelManager.instance.currentSeat.joystick1Glow.SetActive(false);
                DroneModelManager.instance.currentSeat.joystick2Glow.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clearing takeOff makes the next JumpPressed attempt a takeoff again, not a landing.
    /// </summary>
    public void OnTakeOffFailed()
    {
        takeOff = false;
    }
    /// <summary>
    /// Acts only when the toggle turns on while airborne; the log line runs either way.
    /// </summary>
    public void OnToggleLand(bool value)
    {
        if (value && takeOff)
        {
            takeOff = false;
            if (isSendCommands)
                SmartfoxManager.instance.SendLandCommand();

            isInputActive = false;
            StartCoroutine(DisableInputOnLanding());
            SoundManager.instance.PlaySingle(landClip, true);
        }
        Debug.Log(" on toggle land" + value);
    }

    /// <summary>
    /// Drive drones send the takeoff code on every press without changing takeOff. Other drones
    /// alternate between takeoff and landing. Takeoff clears isInputActive and does not restore it
    /// here. Landing restores it after two seconds through DisableInputOnLanding.
    /// </summary>
    public void JumpPressed()
    {
        if (DroneSettings.IsDrive())
        {
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(takeoff);
        }
        else if (!takeOff)
        {
            takeOff = true;
            if (isSendCommands)
                SmartfoxManager.instance.SendCommand(takeoff);

            SoundManager.instance.PlaySingle(takeoffClip, true);
            isInputActive = false;
        }
        else
        {
            takeOff = false;
            if (isSendCommands)
                SmartfoxManager.instance.SendLandCommand();

            isInputActive = false;
            StartCoroutine(DisableInputOnLanding());
            SoundManager.instance.PlaySingle(landClip, true);
        }
        idleTime = 0;
    }

    /// <summary>
    /// Alternates between the live view and the virtual camera feed. Switching back to live only
    /// disables the camera; the renderer keeps the virtual texture.
    /// </summary>
    public void OnLiveButtonClicked()
    {
        if (isLive)
        {
            isLive = false;
            virtualCamera.gameObject.SetActive(true);
            targetRenderer.material.mainTexture = virtualTexture;
        }
        else
        {
            isLive = true;
            virtualCamera.gameObject.SetActive(false);
        }
    }

    private Vector2 touchStartPos = Vector2.zero;
    private Vector2 touchCurrPos = Vector2.zero;

    /// <summary>
    /// A tilt of MaxAngle degrees maps to a full axis value of 1. With DeadZone at 0, the dead-zone
    /// checks never zero a value, because an absolute value is never below zero.
    /// </summary>
    const float MaxAngle = 45;
    const float DeadZone = 0.0f;
    const float PitchAngleOffset = 0.0f;

    /// <summary>
    /// Removes pitch about X first, then yaw about Y from the corrected rotation. Roll is then read
    /// from the rotated up vector. The outputs are crossed: roll receives the yaw angle and yaw
    /// receives the negated roll angle, each divided by 45 degrees and clamped to [-1, 1].
    /// </summary>
    public static void CalculateYawPitchRoll(Quaternion rotation, out float yaw, out float pitch, out float roll)
    {
        Vector3 lookDirection = rotation * Vector3.forward;
        Vector3 lookPlanarDirection = Vector3.ProjectOnPlane(lookDirection, Vector3.right);
        // Handle singularities when look direction is vertical
        if (lookPlanarDirection.sqrMagnitude < 0.001f)
        {
            lookDirection = rotation * (lookDirection.x > 0 ? Vector3.left : Vector3.right);
            lookPlanarDirection = Vector3.ProjectOnPlane(lookDirection, Vector3.right);
        }
        float pitchAngle_rad = Mathf.Atan2(lookPlanarDirection.y, lookPlanarDirection.z);
        // Undoing the measured pitch levels the forward vector onto the XZ plane before yaw is
        // measured.
        rotation = Quaternion.Euler(pitchAngle_rad * Mathf.Rad2Deg, 0, 0) * rotation;

        lookDirection = rotation * Vector3.forward;
        Vector3 lookDirectionXZ = Vector3.ProjectOnPlane(lookDirection, Vector3.up);
        float yawAngle_rad = Mathf.Atan2(lookDirectionXZ.x, lookDirectionXZ.z);
        // Undoing yaw turns forward to +Z, so only roll remains in the rotation.
        rotation = Quaternion.Euler(0, -yawAngle_rad * Mathf.Rad2Deg, 0) * rotation;

        // Roll correction
        Vector3 right = rotation * Vector3.up;
        float rollAngle_rad = Mathf.Atan2(right.x, right.y);
        // A roll beyond 150 degrees is treated as upside down. All three angles are folded by pi
        // into the equivalent upright reading.
        if (Mathf.Abs(rollAngle_rad) > 150.0f * Mathf.Deg2Rad)
        {
            pitchAngle_rad += (pitchAngle_rad < 0) ? Mathf.PI : -Mathf.PI;
            yawAngle_rad = Mathf.Sign(yawAngle_rad) * Mathf.PI - yawAngle_rad;
            rollAngle_rad = Mathf.Sign(rollAngle_rad) * Mathf.PI - rollAngle_rad;
        }

        // Example: a pitch angle of -22.5 degrees gives 22.5/45, so pitch is 0.5.
        pitch = Mathf.Clamp(-pitchAngle_rad * Mathf.Rad2Deg / MaxAngle, -1.0f, 1.0f);
        if (Mathf.Abs(pitch) < DeadZone) { pitch = 0.0f; }

        roll = Mathf.Clamp(yawAngle_rad * Mathf.Rad2Deg / MaxAngle, -1.0f, 1.0f);
        if (Mathf.Abs(roll) < DeadZone) { roll = 0.0f; }

        yaw = Mathf.Clamp(-rollAngle_rad * Mathf.Rad2Deg / MaxAngle, -1.0f, 1.0f);
        if (Mathf.Abs(yaw) < DeadZone) { yaw = 0.0f; }
    }
}
