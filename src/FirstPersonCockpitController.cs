/*
 * Places the first-person video screen in front of the viewer and keeps it in step with the drone
 * camera gimbal. Start positions the rig by user type, picks fixed or free screen mode, applies
 * the stored zoom and hooks the zoom, screen-mode, tilt/pan, screen-position and homing events. In
 * fixed mode, tilt/pan updates from SmartfoxManager set a target rotation that Update eases toward
 * for one second. A controlling user with XR head tracking sends the headset rotation as gimbal
 * commands at most every 0.1 s. Trackpad swipes move the screen along its depth axis, and the
 * chosen mode is published through DualCockpitController.mode.
 */
using Network;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class FirstPersonCockpitController : MonoBehaviour
{
    float distance = 7.8f;
    bool isFixed = true;
    float scale = 1f;

    [SerializeField]
    Transform screenHomingParent;
    [SerializeField]
    Transform screenRotationParent;
    [SerializeField]
    Transform screenGroupTrans;
    [SerializeField]
    Transform screenTrans;
    [SerializeField]
    TMP_Text text;

    Vector3 screenPositionOffset = Vector3.zero;

    Vector3 screenLocalPos;
    Transform camTranform;
    float lastsendTimeStamp;

    public float currentTilt;
    public float currentPan;
    public float currentRoll;
    public int prevTilt = 0;
    public int prevPan = 0;
    bool tiltPanOn = false;

    public InputActionReference homingActionReference;
    public InputActionReference trackpadActionReference;
    /// <summary>
    /// For the first 0.1 s of a press Update only records the touch point, so movement is measured
    /// from where the finger landed.
    /// </summary>
    float trackpadDebounceTime = 0.1f;
    float lastTrackpadOffTime;
    Vector2 lastTouchPos;
    float trackpadMaxSpeed = 2f;
    float trackpadScale = 10f;
    /// <summary>
    /// Once a press has lasted this many seconds, Update puts the screen group back at its starting
    /// position.
    /// </summary>
    public float homeScreenTime = 5f;
    public InputActionReference pressTrackpadActionReference;

    Quaternion starttRotation = Quaternion.identity;
    Quaternion targetRotation = Quaternion.identity;
    float rotationTimer;

    /// <summary>
    /// Local z of the screen group as moved by the trackpad, clamped to -14..-3.
    /// </summary>
    float screenZ;

    // Start is called before the first frame update
    void Start()
    {
        screenLocalPos = screenGroupTrans.localPosition;

        screenZ = screenLocalPos.z;

        StereoZoomControl.ZoomChanged += OnZoomChanged;
        ScreenModeChange.onChange += OnScreenModeChange;
        SmartfoxManager.tiltPan += TiltPan;

        SmartfoxManager.screenPosition += ScreenPostionChanged;
        if (DroneSettings.userType == UserType.PILOT)
        {
            transform.position = new Vector3(0, .165f, -.197f);
        }
        else if (DroneSettings.userType == UserType.COPILOT)
        {
            transform.position = new Vector3(0.72f, .165f, -.197f);
        }
        else
        {
            transform.position = new Vector3(0.32f, .165f, -.197f);
        }
        if (DroneSettings.userType == UserType.PILOT && DroneSettings.canControl)
        {
            ScreenModeChange.isOn = true;
            OnScreenModeChange(true);
        }
        else
        {
            ScreenModeChange.isOn = false;
            OnScreenModeChange(false);
        }

        camTranform = Camera.main.transform;
        OnZoomChanged(DroneSettings.FPZoomLevel);

        homingActionReference.action.performed += Homing;
    }

    private void OnDestroy()
    {
        StereoZoomControl.ZoomChanged -= OnZoomChanged;
        ScreenModeChange.onChange -= OnScreenModeChange;
        SmartfoxManager.tiltPan -= TiltPan;

        SmartfoxManager.screenPosition -= ScreenPostionChanged;
        homingActionReference.action.performed -= Homing;
    }

    void Homing(InputAction.CallbackContext ctx)
    {
        // Copies the camera yaw and negates its pitch and roll onto the homing parent.
        Vector3 e = Camera.main.transform.eulerAngles;
        e.x = -e.x;
        e.z = -e.z;

        screenHomingParent.localEulerAngles = e;
    }

    void ScreenPostionChanged(float x, float y, float z)
    {
        screenPositionOffset = new Vector3(x, y, z);
    }

    // Update is called once per frame
    void Update()
    {
        // Any nonzero value of the press action counts as pressed.
        if (System.Convert.ToBoolean(pressTrackpadActionReference.action.ReadValue<float>()))
        {
            if (Time.time - lastTrackpadOffTime < trackpadDebounceTime)
            {
                lastTouchPos = trackpadActionReference.action.ReadValue<Vector2>();
            }
            else if (Time.time - lastTrackpadOffTime < homeScreenTime)
            {
                Vector2 touchPos = trackpadActionReference.action.ReadValue<Vector2>();

                // Vertical swipe delta scaled by 10; a move from y 0.2 to 0.3 gives speed 1, so
                // screenZ drops by 1 before clamping.
                float speed = (-lastTouchPos.y + touchPos.y) * trackpadScale;

                // Deltas above 2 / deltaTime (120 at 60 fps) are treated as jumps and ignored,
                // though lastTouchPos still advances.
                if (Mathf.Abs(speed) <= (trackpadMaxSpeed / Time.deltaTime))
                {
                    screenZ -= speed;
                    screenZ = Mathf.Clamp(screenZ, -14f, -3f);
                    screenGroupTrans.localPosition = new Vector3(0, 0, screenZ);
                }
                lastTouchPos = touchPos;
            }
            else
            {
                try
                {
                    screenGroupTrans.localPosition = screenLocalPos;
                    screenZ = screenLocalPos.z;
                }
                catch
                {
                    Debug.Log("No browser yet");
                }
            }
        }
        else
        {
            // Refreshed every frame while released, so the elapsed times above measure how long
            // the current press has lasted.
            lastTrackpadOffTime = Time.time;
        }
        if (isFixed)
        {
            rotationTimer += Time.deltaTime;

            // Easing runs for one second after each new target; a factor of deltaTime*10 closes
            // about a sixth of the remaining gap per frame at 60 fps.
            if (rotationTimer <= 1)
            {
                screenRotationParent.localRotation = Quaternion.Lerp(screenRotationParent.localRotation, targetRotation, Time.deltaTime * 10);
            }
            if (DroneSettings.canControl)
            {
                if (ConfigLoader.xrHead)
                {
                    // Throttles gimbal commands to one per 0.1 s, and only while SmartfoxManager
                    // has controls enabled.
                    if (SmartfoxManager.instance.isControlsEnabled && Time.time - lastsendTimeStamp > .1f)
                    {
                        lastsendTimeStamp = Time.time;
                        SendCamRotation();
                    }
                }

            }
        }
    }

    void OnZoomChanged(float value)
    {
        // Zoom 0..1 maps to screen scale 1..8; for example 0.5 gives 4.5.
        scale = Mathf.Lerp(1f, 8f, value);
        screenTrans.localScale = scale * Vector3.one;
    }

    void OnScreenModeChange(bool isOn)
    {
        isFixed = isOn;
        UpdateMode();

        // Free mode drops any gimbal rotation so the screen sits straight ahead of its parent.
        if (!isFixed)
        {
            screenRotationParent.localRotation = Quaternion.identity;
        }
    }

    public void UpdateMode()
    {
        DualCockpitController.mode = isFixed ? "3" : "2";
    }

    void SendCamRotation()
    {
        Vector3 e = camTranform.eulerAngles;

        var data = new Sfs2X.Entities.Data.SFSObject();

        // Euler angles come in 0..360 and are truncated, then shifted above 180 into -180..180;
        // 350.7 becomes 350, then -10. Tilt is sent negated.
        int tilt = (int)e.x;
        if (tilt > 180)
        {
            tilt -= 360;
        }
        int pan = (int)e.y;
        if (pan > 180)
        {
            pan -= 360;
        }
        int roll = (int)e.z;
        if (roll > 180)
        {
            roll -= 360;
        }

        data.PutInt("tilt", -tilt);
        data.PutInt("pan", pan);
        data.PutInt("roll", roll);

        NetworkManager.Instance.SendPublicMessage("pt_vset_abs", data);
    }

    void TiltPan(float tilt, float pan, float roll)
    {
        tiltPanOn = true;
        currentPan = pan;
        currentTilt = tilt;
        currentRoll = roll;

        // A new target is taken only when the whole-degree tilt or pan changes, so sub-degree
        // jitter and roll alone never restart the easing timer.
        if ((int)tilt != prevTilt || (int)pan != prevPan)
        {
            prevTilt = (int)tilt;
            prevPan = (int)pan;
            rotationTimer = 0;
            starttRotation = screenRotationParent.localRotation;
            targetRotation = Quaternion.Euler(currentTilt, currentPan, 0);
        }
    }
}
