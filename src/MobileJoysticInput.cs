/*
 * Merges two sources of stick input, the input manager's stick events and the on-screen joysticks,
 * and sends the result as drone control commands over the network every frame. The stick events
 * are dead-zoned into cached vectors. Each Update picks, for each side, whichever of the cached
 * vector and the joystick's raw direction is longer, scales it to integer percentages and sends it
 * through SmartfoxManager. The control-change and full-control events swap the joystick sprites,
 * tint and touch response, and show or hide the right joystick. Start subscribes five handlers and
 * OnDestroy removes the same five.
 */
using cowsins;
using PathCreation.Examples;
using UnityEngine;
using UnityEngine.UI;

public class MobileJoysticInput : MonoBehaviour
{
    public Joystick leftJoystick = null;
    public Joystick rightJoystick = null;
    [SerializeField]
    private Image leftJoystickImage = null;
    [SerializeField]
    private Image rightJoystickImage = null;
    [SerializeField]
    private Sprite mainPilotLeftSprite;
    [SerializeField]
    private Sprite mainPilotRightSprite;
    [SerializeField]
    private Sprite coPilotLeftSprite;
    [SerializeField]
    private Sprite coPilotRightSprite;
    /// <summary>
    /// Counts consecutive frames with all-zero input. The first two zero frames are still sent, so
    /// the stop is transmitted, and later zero frames are skipped until input moves again.
    /// </summary>
    private int coolDownCount = 0;
    private Vector2 left, right;
    
    private void Start()
    {
        RalveLixInputManager.leftStickMovement += LeftStick;
        RalveLixInputManager.rightStick += RightStick;
        SmartfoxManager.onControlChanged += OnControlChanged;
        // Applies the current control value at once, so the sprites match it before any change
        // event arrives.
        OnControlChanged(DroneSettings.userControl);
        SmartfoxManager.FullControlActive += FullControlActiveRemote;
        SeatModeControl.OnSeamodeChange += FullControlLocalChange;
    }

    private void OnEnable()
    {
        Debug.Log("userType " + DroneSettings.userType.ToString());
        // The right joystick stays hidden when the configuration disables it or the user is a
        // camera observer.
        if (!ConfigLoader.rightStick || DroneSettings.userType == UserType.CAMERA_OBSERVER)
        {
            rightJoystick.gameObject.SetActive(false);
        }
        else
        {
            rightJoystick.gameObject.SetActive(true);
        }
    }
    private void OnDestroy()
    {
        RalveLixInputManager.leftStickMovement -= LeftStick;
        RalveLixInputManager.rightStick -= RightStick;
        SmartfoxManager.onControlChanged -= OnControlChanged;
        SmartfoxManager.FullControlActive -= FullControlActiveRemote;
        SeatModeControl.OnSeamodeChange -= FullControlLocalChange;
    }
    private void FullControlLocalChange()
    {
        if (ConfigLoader.rightStick)
        {
            // The right joystick shows only when both the local and the remote full-control flags
            // are set.
            if (SeatModeControl.isLocalFullControl && SmartfoxManager.isFullControl)
            {
                rightJoystick.gameObject.SetActive(true);
            }
            else
            {
                rightJoystick.gameObject.SetActive(false);
            }
        }
    }
    private void FullControlActiveRemote(bool active)
    {
        if (ConfigLoader.rightStick)
        {
            rightJoystick.gameObject.SetActive(active);
        }
    }
    /// <summary>
    /// A value of 0 selects the main pilot sprites and any other value selects the co-pilot ones,
    /// with -1 also tinting both images red. Touch response follows DroneSettings.canControl rather
    /// than the argument. Only the left image is null-checked.
    /// </summary>
    private void OnControlChanged(int userControl)
    {
        if (leftJoystickImage != null)
        {
            if (userControl == 0)
            {
                leftJoystickImage.sprite = mainPilotLeftSprite;
                rightJoystickImage.sprite = mainPilotRightSprite;
            }
            else
            {
                leftJoystickImage.sprite = coPilotLeftSprite;
                rightJoystickImage.sprite = coPilotRightSprite;
            }

            if (userControl == -1)
            {
                leftJoystickImage.color = Color.red;
                rightJoystickImage.color = Color.red;
            }
            else
            {
                leftJoystickImage.color = Color.white;
                rightJoystickImage.color = Color.white;
            }

            if (DroneSettings.canControl)
            {
                leftJoystickImage.raycastTarget = true;
                rightJoystickImage.raycastTarget = true;
            }
            else
            {
                leftJoystickImage.raycastTarget = false;
                rightJoystickImage.raycastTarget = false;
            }
        }
    }

    private void LeftStick(Vector2 dir)
    {
        // Dead zone: a magnitude of 0.15 or less becomes zero. For example, (0.1, 0.1) has a
        // magnitude of about 0.141 and is dropped.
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
    void Update()
    {
        // Nothing is sent before takeoff, while the shield is damaged, or while controls are
        // disabled.
        if (!SmartfoxManager.instance.isTakeOff || RacingController.isSheildDamaged || !SmartfoxManager.instance.isControlsEnabled)
        {
            return;
        }
        Vector2 l = CalculateAbsMax(left, leftJoystick.DirectionRaw);
        Vector2 r = CalculateAbsMax(right, rightJoystick.DirectionRaw);
        if (DroneSettings.canControl)
        {
            // Axes become integers from -100 to 100, truncated toward zero, so 0.567 becomes 56.
            // The right stick's y value is negated.
            int xx = (int)(l.x * 100.0f);
            int yy = -(int)(r.y * 100.0f);
            int zz = (int)(r.x * 100.0f);
            int ww = (int)(l.y * 100.0f);

            if (ww == 0 && xx == 0 && zz == 0 && yy == 0)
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

            if (SmartfoxManager.instance.myRoom != null)
            {
                // The final flag is true unless both the local and the remote full-control flags
                // are set.
                SmartfoxManager.instance.SendCommandMulti(xx, ww, zz, yy, (!SeatModeControl.isLocalFullControl || !SmartfoxManager.isFullControl));
            }
        }
    }
    /// <summary>
    /// Compares squared lengths, which avoids a square root. On a tie, a (the cached event vector)
    /// wins.
    /// </summary>
    private static Vector2 CalculateAbsMax(Vector2 a, Vector2 b)
    {
        float ma = a.sqrMagnitude;
        float mb = b.sqrMagnitude;
        if (ma >= mb)
        {
            return a;
        }
        return b;
    }
}
