// Stand-in for the Unity Input System package (UnityEngine.InputSystem): keyboard, gamepad and actions whose state the player sets.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Keyboard
    {
        /// <summary>
        /// Never null unless set so; Unity gives null when no keyboard is connected.
        /// </summary>
        public static Keyboard current { get; set; } = new Keyboard();

        public KeyControl aKey { get; } = new KeyControl();
        public KeyControl dKey { get; } = new KeyControl();
        public KeyControl iKey { get; } = new KeyControl();
        public KeyControl jKey { get; } = new KeyControl();
        public KeyControl kKey { get; } = new KeyControl();
        public KeyControl lKey { get; } = new KeyControl();
        public KeyControl pKey { get; } = new KeyControl();
        public KeyControl sKey { get; } = new KeyControl();
        public KeyControl wKey { get; } = new KeyControl();
        public KeyControl tabKey { get; } = new KeyControl();
        public KeyControl digit1Key { get; } = new KeyControl();
        public KeyControl digit2Key { get; } = new KeyControl();
        public KeyControl digit3Key { get; } = new KeyControl();
        public KeyControl upArrowKey { get; } = new KeyControl();
        public KeyControl downArrowKey { get; } = new KeyControl();
        public KeyControl leftArrowKey { get; } = new KeyControl();
        public KeyControl rightArrowKey { get; } = new KeyControl();
    }

    // No gamepad until the player connects one by setting Gamepad.current.
    public class Gamepad
    {
        public static Gamepad current { get; set; }

        public ButtonControl buttonWest { get; } = new ButtonControl();
        public ButtonControl buttonEast { get; } = new ButtonControl();
        public ButtonControl buttonNorth { get; } = new ButtonControl();
        public ButtonControl buttonSouth { get; } = new ButtonControl();
        public StickControl leftStick { get; } = new StickControl();
        public StickControl rightStick { get; } = new StickControl();

        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }

        /// <summary>
        /// Only records the speeds and logs them when they change; Unity sends them to the device
        /// as rumble.
        /// </summary>
        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            if (lowFrequency != lowFrequencyMotorSpeed || highFrequency != highFrequencyMotorSpeed)
            {
                Debug.Log($"Gamepad motors: {lowFrequency} {highFrequency}");
            }
            lowFrequencyMotorSpeed = lowFrequency;
            highFrequencyMotorSpeed = highFrequency;
        }
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            internal CallbackContext(InputAction action) => this.action = action;

            public InputAction action { get; }
        }

        object current;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        /// <summary>
        /// A value of another type gives default here, while Unity throws.
        /// </summary>
        public T ReadValue<T>() where T : struct => current is T v ? v : default;

        // Feeding side: a non-zero value starts and performs the action, a zero value cancels it.
        public void SetValue(object value)
        {
            // Callbacks fire whether or not the action was enabled, and performed runs on every
            // non-zero value with no interactions; Unity fires only for enabled actions, and its
            // phases depend on the action's interactions.
            bool wasActive = current != null;
            bool active = value != null && !value.Equals(Activator.CreateInstance(value.GetType()));
            current = active ? value : null;
            var ctx = new CallbackContext(this);
            if (active && !wasActive)
            {
                started?.Invoke(ctx);
            }
            if (active)
            {
                performed?.Invoke(ctx);
            }
            else if (wasActive)
            {
                canceled?.Invoke(ctx);
            }
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; } = new InputAction();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        static readonly List<ButtonControl> Changed = new List<ButtonControl>();

        bool down;
        bool up;

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame => down;
        public bool wasReleasedThisFrame => up;

        // Feeding side, used by the player.
        public void SetPressed(bool pressed)
        {
            if (pressed == isPressed)
            {
                return;
            }
            isPressed = pressed;
            down |= pressed;
            up |= !pressed;
            Changed.Add(this);
        }

        // Called by the frame loop at the end of each frame: presses and releases last one frame.
        public static void EndFrame()
        {
            foreach (ButtonControl c in Changed)
            {
                c.down = false;
                c.up = false;
            }
            Changed.Clear();
        }
    }

    public class KeyControl : ButtonControl { }

    public class StickControl
    {
        public Vector2 value { get; set; }

        public Vector2 ReadValue() => value;
    }
}
