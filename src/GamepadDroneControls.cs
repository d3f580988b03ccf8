/*
 * Turns gamepad stick input into multi-axis drone commands. Stick values arrive as events from
 * RalveLixInputManager and are stored in left and right. Each frame, while the drone is airborne,
 * controls are enabled and the shield is undamaged, the stored values are scaled to integers and
 * sent in one SendCommandMulti call.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class GamepadDroneControls : MonoBehaviour
{
    public Vector2 left;
    public Vector2 right;

    private void Start()
    {
        RalveLixInputManager.leftStickMovement += LeftStick;
        RalveLixInputManager.rightStick += RightStick;
    }
    private void OnDestroy()
    {
        RalveLixInputManager.leftStickMovement -= LeftStick;
        RalveLixInputManager.rightStick -= RightStick;
    }
    /// <summary>
    /// Dead zone: a stick at (0.1, 0.1) has magnitude 0.141, at or below 0.15, so it is stored as
    /// zero.
    /// </summary>
    void LeftStick(Vector2 dir)
    {
        if (dir.magnitude > 0.15f)
        {
            left = dir;
        }
        else
        {
            left = Vector2.zero;
        }
    }

    void RightStick(Vector2 dir)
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

    private void Update()
    {
        if (!SmartfoxManager.instance.isTakeOff || RacingController.isSheildDamaged || !SmartfoxManager.instance.isControlsEnabled)
        {
            return;
        }

        if (DroneSettings.canControl)
        {
            // Axes become integers from -100 to 100 by truncation, so 0.456 gives 45. The vertical
            // axis of the right stick is negated.
            int h = (int)(left.x * 100);
            int v = -(int)(right.y * 100);
            int h2 = (int)(right.x * 100);
            int v2 = (int)(left.y * 100);

            if (SmartfoxManager.instance.myRoom != null)
            {
                // The last argument is false only when both the local seat and the session have
                // full control.
                SmartfoxManager.instance.SendCommandMulti(h, v2, h2, v, !SeatModeControl.isLocalFullControl || !SmartfoxManager.isFullControl);
            }
        }
    }
}
