/*
 * Polls the current gamepad and keyboard every frame and turns their state into static events.
 * Face buttons raise one event per press, and the south button raises separate press and release
 * events. The west button also flips leftStickMovementEnable, which decides whether the sticks
 * feed the movement pair or the camera and aim pair. The keyboard always feeds its own two stick
 * events, from WASD and IJKL.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

public class RalveLixInputManager : MonoBehaviour
{
    public static event Action WestButton = delegate { };
    public static event Action EastButton = delegate { };
    public static event Action NorthButton = delegate { };
    public static event Action ClickPresed = delegate { };
    public static event Action ClickReleased = delegate { };
    public static event Action<Vector2> leftStickMovement = delegate { };
    public static event Action<Vector2> rightStick = delegate { };
    public static event Action<Vector2> leftStickCamera = delegate { };
    public static event Action<Vector2> rightStickAim = delegate { };
    public static event Action<Vector2> leftStickKeyboard = delegate { };
    public static event Action<Vector2> rightStickKeyboard = delegate { };

    /// <summary>
    /// Starts false, so the sticks drive camera and aim until the first west press.
    /// </summary>
    public static bool leftStickMovementEnable;

    void Update()
    {
        Gamepad pad = Gamepad.current;
        if (pad != null)
        {
            if (pad.buttonWest.wasPressedThisFrame)
            {
                // The mode is flipped before WestButton fires, so listeners already see the new
                // mode.
                leftStickMovementEnable = !leftStickMovementEnable;
                WestButton();
            }
            if (pad.buttonEast.wasPressedThisFrame)
                EastButton();
            if (pad.buttonNorth.wasPressedThisFrame)
                NorthButton();
            if (pad.buttonSouth.wasPressedThisFrame)
                ClickPresed();
            if (pad.buttonSouth.wasReleasedThisFrame)
                ClickReleased();

            // Stick values are sent every frame, zero included, so listeners see a released stick
            // return to rest.
            Vector2 left = pad.leftStick.ReadValue();
            Vector2 right = pad.rightStick.ReadValue();
            if (leftStickMovementEnable)
            {
                leftStickMovement(left);
                rightStick(right);
            }
            else
            {
                leftStickCamera(left);
                rightStickAim(right);
            }
        }

        Keyboard keys = Keyboard.current;
        if (keys != null)
        {
            leftStickKeyboard(Axis(keys.aKey, keys.dKey, keys.sKey, keys.wKey));
            rightStickKeyboard(Axis(keys.jKey, keys.lKey, keys.kKey, keys.iKey));
        }
    }

    static Vector2 Axis(KeyControl left, KeyControl right, KeyControl down, KeyControl up)
    {
        // Opposite keys cancel, so A with D gives x 0 and W alone gives (0, 1). Diagonals are not
        // normalised, so W with D has length about 1.41.
        float x = (right.isPressed ? 1f : 0f) - (left.isPressed ? 1f : 0f);
        float y = (up.isPressed ? 1f : 0f) - (down.isPressed ? 1f : 0f);
        return new Vector2(x, y);
    }
}
