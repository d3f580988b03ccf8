// Stand-in for the legacy UnityEngine.Input: key, mouse, axis, button and touch state that the player feeds in.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Return,
        A, C, D, E, F, H, Q, S, T, V, W,
        Alpha1, Alpha2, Alpha3,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftControl,
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined,
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<string> Held = new HashSet<string>();
        static readonly HashSet<string> Down = new HashSet<string>();
        static readonly HashSet<string> Up = new HashSet<string>();
        static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static readonly List<Touch> Touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        static Vector3 lastMousePosition;
        public static Vector2 mouseScrollDelta { get; set; }
        public static int touchCount => Touches.Count;

        public static Touch GetTouch(int index) => Touches[index];

        public static bool GetKey(KeyCode key) => Held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key.ToString());
        public static bool GetKeyUp(KeyCode key) => Up.Contains(key.ToString());

        public static bool GetMouseButton(int button) => Held.Contains("mouse " + button);
        public static bool GetMouseButtonDown(int button) => Down.Contains("mouse " + button);
        public static bool GetMouseButtonUp(int button) => Up.Contains("mouse " + button);

        // As Unity's default input manager: Fire1 is also the left Ctrl key and mouse button 0.
        public static bool GetButton(string name) => Held.Contains("button " + name) || name == "Fire1" && (GetKey(KeyCode.LeftControl) || GetMouseButton(0));
        /// <summary>
        /// A name that was never fed gives false here, as in GetButton, and gives 0 in GetAxis.
        /// Unity throws an ArgumentException for a button or axis that is not set up in the input
        /// manager.
        /// </summary>
        public static bool GetButtonDown(string name) =>
            Down.Contains("button " + name) || name == "Fire1" && (GetKeyDown(KeyCode.LeftControl) || GetMouseButtonDown(0));

        // The mouse axes follow the pointer's movement in this frame and the wheel, scaled as Unity's default input axes (0.1).
        public static float GetAxis(string name) => name switch
        {
            "Mouse X" => (mousePosition.x - lastMousePosition.x) * 0.1f,
            "Mouse Y" => (mousePosition.y - lastMousePosition.y) * 0.1f,
            "Mouse ScrollWheel" => mouseScrollDelta.y * 0.1f,
            _ => Axes.TryGetValue(name, out float v) ? v : 0f,
        };

        // Feeding side, used by the player.
        public static void SetKey(KeyCode key, bool pressed) => Set(key.ToString(), pressed);
        public static void SetMouseButton(int button, bool pressed) => Set("mouse " + button, pressed);
        public static void SetButton(string name, bool pressed) => Set("button " + name, pressed);
        /// <summary>
        /// GetAxis returns the fed value as it is, without the smoothing that Unity applies to
        /// key-driven axes.
        /// </summary>
        public static void SetAxis(string name, float value) => Axes[name] = value;

        static void Set(string control, bool pressed)
        {
            if (pressed && Held.Add(control))
            {
                Down.Add(control);
            }
            else if (!pressed && Held.Remove(control))
            {
                Up.Add(control);
            }
        }

        internal static void EndFrame()
        {
            Down.Clear();
            Up.Clear();
            mouseScrollDelta = Vector2.zero;
            lastMousePosition = mousePosition;
        }
    }
}
