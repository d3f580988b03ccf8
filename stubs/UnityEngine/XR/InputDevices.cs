// Stand-in for the Unity XR input module (UnityEngine.XR): tracked devices that the player connects and whose features it sets; haptics are recorded and printed; the main camera follows the headset.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    /// <summary>
    /// This enum has only four of Unity's flags, with Unity's values, so flags such as Controller
    /// or TrackedDevice do not exist here.
    /// </summary>
    [Flags]
    public enum InputDeviceCharacteristics : uint
    {
        None = 0,
        HeadMounted = 1,
        Left = 256,
        Right = 512
    }

    public readonly struct InputFeatureUsage<T>
    {
        public InputFeatureUsage(string usageName)
        {
            name = usageName;
        }

        public string name { get; }
    }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<bool> primaryButton = new InputFeatureUsage<bool>("PrimaryButton");
        public static readonly InputFeatureUsage<bool> secondaryButton = new InputFeatureUsage<bool>("SecondaryButton");
        public static readonly InputFeatureUsage<bool> menuButton = new InputFeatureUsage<bool>("MenuButton");
        public static readonly InputFeatureUsage<bool> triggerButton = new InputFeatureUsage<bool>("TriggerButton");
        public static readonly InputFeatureUsage<bool> gripButton = new InputFeatureUsage<bool>("GripButton");
        public static readonly InputFeatureUsage<bool> userPresence = new InputFeatureUsage<bool>("UserPresence");
        public static readonly InputFeatureUsage<bool> primary2DAxisClick = new InputFeatureUsage<bool>("Primary2DAxisClick");
        public static readonly InputFeatureUsage<float> trigger = new InputFeatureUsage<float>("Trigger");
        public static readonly InputFeatureUsage<float> grip = new InputFeatureUsage<float>("Grip");
        public static readonly InputFeatureUsage<Vector2> primary2DAxis = new InputFeatureUsage<Vector2>("Primary2DAxis");
        public static readonly InputFeatureUsage<Vector3> devicePosition = new InputFeatureUsage<Vector3>("DevicePosition");
        public static readonly InputFeatureUsage<Quaternion> deviceRotation = new InputFeatureUsage<Quaternion>("DeviceRotation");
    }

    /// <summary>
    /// Unlike Unity's InputDevice, this one has no isValid. A default device gives a null name and
    /// None characteristics, fails every read and haptic call, and throws on SetFeatureValue
    /// because its state is null.
    /// </summary>
    public readonly struct InputDevice
    {
        private readonly DeviceState state;

        internal InputDevice(DeviceState state)
        {
            this.state = state;
        }

        public string name => state?.name;
        public InputDeviceCharacteristics characteristics => state?.characteristics ?? InputDeviceCharacteristics.None;
        public IReadOnlyList<string> haptics => state?.haptics;

        public bool TryGetFeatureValue<T>(InputFeatureUsage<T> usage, out T value)
        {
            if (state != null && state.connected && state.values.TryGetValue(usage.name, out object stored))
            {
                value = (T)stored;
                return true;
            }
            value = default;
            return false;
        }

        public void SetFeatureValue<T>(InputFeatureUsage<T> usage, T value)
        {
            state.values[usage.name] = value;
        }

        /// <summary>
        /// Nothing vibrates here: the impulse is only recorded and logged, and it succeeds for any
        /// connected device, while Unity's call can fail on a device without haptic support.
        /// </summary>
        public bool SendHapticImpulse(uint channel, float amplitude, float duration)
        {
            return Haptic("impulse channel " + channel + " amplitude " + amplitude + " for " + duration + " s");
        }

        public bool SendHapticBuffer(uint channel, byte[] buffer)
        {
            return Haptic("buffer channel " + channel + " [" + string.Join(", ", buffer) + "]");
        }

        internal void MarkDisconnected()
        {
            state.connected = false;
        }

        private bool Haptic(string what)
        {
            if (state == null || !state.connected)
            {
                return false;
            }
            state.haptics.Add(what);
            Debug.Log("XR haptic " + state.name + ": " + what);
            return true;
        }
    }

    internal sealed class DeviceState
    {
        public string name;
        public InputDeviceCharacteristics characteristics;
        public bool connected = true;
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public readonly List<string> haptics = new List<string>();
    }

    public static class InputDevices
    {
        private static readonly List<InputDevice> devices = new List<InputDevice>();

        public static event Action<InputDevice> deviceConnected;
        public static event Action<InputDevice> deviceDisconnected;

        public static void GetDevices(List<InputDevice> inputDevices)
        {
            inputDevices.Clear();
            inputDevices.AddRange(devices);
        }

        public static void GetDevicesWithCharacteristics(InputDeviceCharacteristics desired, List<InputDevice> inputDevices)
        {
            inputDevices.Clear();
            inputDevices.AddRange(devices.FindAll(d => (d.characteristics & desired) == desired));
        }

        public static InputDevice Connect(string name, InputDeviceCharacteristics characteristics)
        {
            var device = new InputDevice(new DeviceState { name = name, characteristics = characteristics });
            device.SetFeatureValue(CommonUsages.deviceRotation, Quaternion.identity);
            devices.Add(device);
            deviceConnected?.Invoke(device);
            return device;
        }

        // As Unity's XR camera tracking: each frame the main camera takes the headset's rotation.
        internal static void TrackHead()
        {
            InputDevice head = devices.Find(d => (d.characteristics & InputDeviceCharacteristics.HeadMounted) != 0);
            if (head.TryGetFeatureValue(CommonUsages.deviceRotation, out Quaternion rotation) && Camera.main is Camera camera)
            {
                camera.transform.localRotation = rotation;
            }
        }

        public static void Disconnect(InputDevice device)
        {
            devices.Remove(device);
            device.MarkDisconnected();
            deviceDisconnected?.Invoke(device);
        }
    }
}
