/*
 * Tracks the left and right XR controllers through one scene-wide instance. It registers each
 * device already connected, then follows connect and disconnect events, loading or unloading a
 * controller model per side. Each frame Update computes clutch forces, polls a few buttons into
 * bit masks, and gives the laser pointer (ray interactor plus line visual) to whichever hand holds
 * its trigger. Other code reads buttons, stick axes and clutch forces through the public getters
 * and fields and can send haptics; the Down and Up getters compare this frame's mask with the
 * last, so they depend on Update running once per frame.
 */
using System.Collections.Generic;
using UnityEngine.InputSystem;
using UnityEngine.XR;
using UnityEngine.XR.Interaction.Toolkit.Interactors;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit.Interactors.Visuals;
using CommonUsages = UnityEngine.XR.CommonUsages;
/// <summary>
/// Value handed to ControllerLoader.Load for both hands when a controller connects.
/// </summary>
public enum ControllerType{
    Oculus,
    ValveIndex,
    HTCVive,
    HTCVivepro,
    HP,
    None,
    Quest2,
    QuestRiftS,
    Rift,
    Vive,
    ViveIndex
}
/// <summary>
/// Kind of XR setup, kept in the static xrType field of the manager.
/// </summary>
public enum XRType{
    AntMedia,
    Disonance_Edit,
    Disonance_VOIP,
    Emeet,
    Jabra,
    Patch,
    Psves,
    Test,
    Normal,
    AR,
    MOBILE
}

public class XRManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the instance that woke most recently; other code reaches the manager through
    /// it.
    /// </summary>
    public static XRManager Instance;

    public Transform headTransform;
    public Transform rightHand;
    public Transform leftHand;
    public ControllerLoader leftControllerLoader;
    public ControllerLoader rightControllerLoader;
    public bool leftControllerLoaded;
    public bool rightControllerLoaded;
    public UnityEngine.XR.InputDevice leftDevice;
    public UnityEngine.XR.InputDevice rightDevice;
    /// <summary>
    /// Cached in Awake and used by UIHoverHaptic to ask the active hand's ray for its current hit.
    /// </summary>
    private UnityEngine.XR.Interaction.Toolkit.Interactors.XRRayInteractor interactorLeft, interactorRight;

    public InputActionReference gripForceLeft;
    public InputActionReference gripForceRight;
    public InputActionReference triggerRightHand;
    public InputActionReference clutchForceLeft;
    public InputActionReference clutchForceRight;
    public InputActionReference doubletapController;
    public InputActionReference clutchActionReference;
    public InputActionReference RecenterAction;
    public Transform recenterOffset;

    /// <summary>
    /// Clutch value per side, rewritten every frame by Update; with foot pedals, index 0 comes from
    /// the right pedal and index 1 from the left.
    /// </summary>
    public float[] clutchForces = new float[2];
    /// <summary>
    /// Multiplies the single clutch input when pedals are off; the product is capped at 1.
    /// </summary>
    [Range(0.5f, 2)] public float ForceScale = 1;

    public bool UseFootPedals;

    /// <summary>
    /// Bit flags for the button masks: each named button is one bit, Any sets all bits, and Right
    /// takes the sign bit so it fits in int. UpdateButtons only ever sets Menu, SecondaryButton,
    /// PrimaryIndexTrigger and PrimaryHandTrigger, so queries for other buttons stay false.
    /// </summary>
    public enum Button {
        None = 0,
        One = 1,
        SecondaryButton = 2,
        Three = 4,
        Four = 8,
        Menu = 256,
        Back = 512,
        PrimaryShoulder = 4096,
        PrimaryIndexTrigger = 8192,
        PrimaryHandTrigger = 16384,
        PrimaryThumbstick = 32768,
        PrimaryThumbstickUp = 65536,
        PrimaryThumbstickDown = 131072,
        PrimaryThumbstickLeft = 262144,
        PrimaryThumbstickRight = 524288,
        PrimaryTouchpad = 1024,
        SecondaryShoulder = 1048576,
        SecondaryIndexTrigger = 2097152,
        SecondaryHandTrigger = 4194304,
        SecondaryThumbstick = 8388608,
        SecondaryThumbstickUp = 16777216,
        SecondaryThumbstickDown = 33554432,
        SecondaryThumbstickLeft = 67108864,
        SecondaryThumbstickRight = 134217728,
        SecondaryTouchpad = 2048,
        DpadUp = 16,
        DpadDown = 32,
        DpadLeft = 64,
        DpadRight = 128,
        Up = 0x10000000,
        Down = 0x20000000,
        Left = 0x40000000,
        Right = -2147483648,
        Any = -1
    }
    /// <summary>
    /// Current and previous-frame masks per hand; Update moves current into previous before storing
    /// a new poll, which the Down and Up getters need for edge detection.
    /// </summary>
    public uint leftButtons = 0;
    public uint leftButtonsPrev = 0;
    public uint rightButtons = 0;
    public uint rightButtonsPrev = 0;

    /// <summary>
    /// Static so it can be read without the instance; set when the right trigger action starts and
    /// cleared when it is cancelled.
    /// </summary>
    public static bool isRightTriggerActive;

    public ControllerType controllerType;

    /// <summary>
    /// Which hand owns the laser; it flips to the hand whose trigger is held and picks the hand in
    /// ActivateLaserBeam and UIHoverHaptic.
    /// </summary>
    public bool isRightActive = true;
    /// <summary>
    /// Devices already present are handled before the connect event is subscribed, so each is set
    /// up once now and later ones arrive through the event. Awake ends with both lasers off,
    /// whatever the connect handler enabled.
    /// </summary>
    void Awake() {
        Instance = this;
        List<UnityEngine.XR.InputDevice> inputDevices = new List<UnityEngine.XR.InputDevice>();
        InputDevices.GetDevices(inputDevices);
        foreach (var device in inputDevices) {
            InputDevices_deviceConnected(device);
        }
        InputDevices.deviceConnected += InputDevices_deviceConnected;
        InputDevices.deviceDisconnected += InputDevices_deviceDisconnected;
        interactorRight = rightHand.gameObject.GetComponent<XRRayInteractor>();
        interactorLeft = leftHand.gameObject.GetComponent<XRRayInteractor>();
        triggerRightHand.action.started += TriggerPress;
        triggerRightHand.action.canceled += TriggerCanceld;
        DisableLaserBeam();
    }

    /// <summary>
    /// Undoes Awake's subscriptions so the static device events and the shared trigger action stop
    /// calling into a destroyed object.
    /// </summary>
    private void OnDestroy() {
        triggerRightHand.action.started -= TriggerPress;
        triggerRightHand.action.canceled -= TriggerCanceld;
        InputDevices.deviceConnected -= InputDevices_deviceConnected;
        InputDevices.deviceDisconnected -= InputDevices_deviceDisconnected;
    }

    /// <summary>
    /// Moves the offset by the negative of the head's local position and yaws this rig against the
    /// head's heading; for example, a head yaw of 30 degrees turns the rig by -30 around Y.
    /// </summary>
    private void RecenterHead(InputAction.CallbackContext context) {
        recenterOffset.localPosition = -headTransform.localPosition;
        transform.Rotate(0, -headTransform.rotation.eulerAngles.y, 0);
    }

    private void TriggerPress(InputAction.CallbackContext context) {
        Debug.Log("right trigger pressed");
        isRightTriggerActive = true;
    }

    private void TriggerCanceld(InputAction.CallbackContext context) {
        isRightTriggerActive = false;
        Debug.Log("right trigger cancel");
    }

    private void OnApplicationPause(bool pause) {
        Debug.Log("application pause" + pause);
    }

    /// <summary>
    /// Hides both hand objects while the app lacks focus and shows them again when focus returns.
    /// </summary>
    private void OnApplicationFocus(bool focus) {
        Debug.Log("application focus" + focus);
        rightHand.gameObject.SetActive(focus);
        leftHand.gameObject.SetActive(focus);
    }

    void Update() {

        // Pedal axes are mapped into 0..1 for inputs in -1..1: the left uses (1+v)/2, so v=0 gives
        // 0.5; the right is inverted with (1-v)/2, so v=1 gives 0 and v=-1 gives 1.
        if (UseFootPedals) {
            clutchForces[1] = (1 + clutchForceLeft.action.ReadValue<float>()) / 2;
            clutchForces[0] = (1 - clutchForceRight.action.ReadValue<float>()) / 2;
        } else {
            float clutchProgress = clutchActionReference.action.ReadValue<float>();
            // Only the top is capped: ForceScale 1.5 with input 0.8 gives 1.2, cut to 1, while
            // input 0.4 gives 0.6; both sides get the same value.
            clutchProgress = Mathf.Min(ForceScale * clutchProgress, 1);
            clutchForces[0] = clutchProgress;
            clutchForces[1] = clutchProgress;
        }

        // Left is polled before right, so if both triggers are held in one frame the right block
        // runs last and the right hand keeps the laser.
        if (leftControllerLoaded) {
            // The new mask is read first, then the old current mask becomes the previous one.
            uint newButtons = UpdateButtons(leftDevice);
            leftButtonsPrev = leftButtons;
            leftButtons = newButtons;

            if ((leftButtons & (uint)Button.PrimaryIndexTrigger) != 0) {
                isRightActive = false;
                leftHand.GetComponent<XRInteractorLineVisual>().enabled = true;
                leftHand.GetComponent<XRRayInteractor>().enabled = true;
                rightHand.GetComponent<XRInteractorLineVisual>().enabled = false;
                rightHand.GetComponent<XRRayInteractor>().enabled = false;
            }
        }

        if (rightControllerLoaded) {
            uint newButtons = UpdateButtons(rightDevice);
            rightButtonsPrev = rightButtons;
            rightButtons = newButtons;

            if ((rightButtons & (uint)Button.PrimaryIndexTrigger) != 0) {
                isRightActive = true;
                leftHand.GetComponent<XRInteractorLineVisual>().enabled = false;
                leftHand.GetComponent<XRRayInteractor>().enabled = false;
                rightHand.GetComponent<XRInteractorLineVisual>().enabled = true;
                rightHand.GetComponent<XRRayInteractor>().enabled = true;
            }
        }
    }
    /// <summary>
    /// Turns off the line visual and ray interactor on both hands; ActivateLaserBeam turns one side
    /// back on.
    /// </summary>
    public void DisableLaserBeam() {

        leftHand.GetComponent<XRInteractorLineVisual>().enabled = false;
        leftHand.GetComponent<XRRayInteractor>().enabled = false;
        rightHand.GetComponent<XRInteractorLineVisual>().enabled = false;
        rightHand.GetComponent<XRRayInteractor>().enabled = false;

    }
    /// <summary>
    /// Enables only the hand chosen by isRightActive, and only if that side's controller is
    /// connected; otherwise neither hand changes.
    /// </summary>
    public void ActivateLaserBeam() {

        if (isRightActive) {
            if (rightControllerLoaded) {
                leftHand.GetComponent<XRInteractorLineVisual>().enabled = false;
                leftHand.GetComponent<XRRayInteractor>().enabled = false;
                rightHand.GetComponent<XRInteractorLineVisual>().enabled = true;
                rightHand.GetComponent<XRRayInteractor>().enabled = true;
            }
        } else {
            if (leftControllerLoaded) {
                leftHand.GetComponent<XRInteractorLineVisual>().enabled = true;
                leftHand.GetComponent<XRRayInteractor>().enabled = true;
                rightHand.GetComponent<XRInteractorLineVisual>().enabled = false;
                rightHand.GetComponent<XRRayInteractor>().enabled = false;
            }
        }
    }
    // get inputs
    uint UpdateButtons(UnityEngine.XR.InputDevice device) {
        uint buttons = 0;
        device.TryGetFeatureValue(CommonUsages.triggerButton, out var index);
        if (index) {
            buttons |= (uint)Button.PrimaryIndexTrigger;
        }
        device.TryGetFeatureValue(CommonUsages.menuButton, out var menu);
        if (menu) {
            buttons |= (uint)Button.Menu;
        }

        device.TryGetFeatureValue(CommonUsages.gripButton, out var grip);
        if (grip) {
            buttons |= (uint)Button.PrimaryHandTrigger;
        }
        device.TryGetFeatureValue(CommonUsages.secondaryButton, out var secondary);
        if (secondary) {
            buttons |= (uint)Button.SecondaryButton;
        }
        return buttons;
    }
    // disconnected/connected
    private void InputDevices_deviceDisconnected(UnityEngine.XR.InputDevice device) {
        Debug.Log(device.characteristics.ToString() + " device disconnected ");
        if ((device.characteristics & InputDeviceCharacteristics.Left) != 0) {
            leftControllerLoaded = false;
            leftControllerLoader.UnLoad();
            leftControllerLoader.gameObject.SetActive(false);
        } else if ((device.characteristics & InputDeviceCharacteristics.Right) != 0) {
            rightControllerLoaded = false;
            rightControllerLoader.UnLoad();
            rightControllerLoader.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Marks the side loaded, stores the device for polling and haptics, activates the loader
    /// object and loads a model for controllerType. When a right device arrives while the right
    /// hand is active, the left ray is switched off; the right ray is left as it is until a trigger
    /// press or ActivateLaserBeam.
    /// </summary>
    private void InputDevices_deviceConnected(UnityEngine.XR.InputDevice device) {
        Debug.Log(device.characteristics.ToString() + " device connected ");
        Debug.Log(device.name + " device name ");
        if ((device.characteristics & InputDeviceCharacteristics.Left) != 0) {
            leftControllerLoaded = true;
            leftDevice = device;
            InitControllerType(device.name, true);
            leftControllerLoader.gameObject.SetActive(true);
            Debug.Log("left device " + leftDevice.name);
            leftControllerLoader.Load(controllerType);
        } else if ((device.characteristics & InputDeviceCharacteristics.Right) != 0) {
            rightControllerLoaded = true;
            rightDevice = device;
            rightControllerLoader.gameObject.SetActive(true);
            Debug.Log("right device " + rightDevice.name);
            InitControllerType(device.name, false);
            rightControllerLoader.Load(controllerType);
            if (isRightActive) {
                leftHand.GetComponent<XRInteractorLineVisual>().enabled = false;
                leftHand.GetComponent<XRRayInteractor>().enabled = false;
            }
        }

    }
    void InitControllerType(string controllerName, bool isLeft) {
    }
    //return left joystick 2d axis
    public Vector2 GetLeftAxis() {
        Vector2 axis = Vector2.zero;

        if (leftControllerLoaded) {
            leftDevice.TryGetFeatureValue(CommonUsages.primary2DAxis, out axis);
        }
        return axis;
    }
    public Vector2 GetRightAxis() {
        Vector2 axis = Vector2.zero;

        if (rightControllerLoaded) {
            rightDevice.TryGetFeatureValue(CommonUsages.primary2DAxis, out axis);
        }
        return axis;
    }
    //return left controller button state
    public bool GetLeft(Button button) {
        if ((leftButtons & (uint)button) != 0) {
            return true;
        }

        return false;
    }
    /// <summary>
    /// True only on the frame a button goes from released to held: with a previous mask of 0 and a
    /// current mask of 8192, the trigger reports down once, and next frame both masks hold 8192, so
    /// it reports false.
    /// </summary>
    public bool GetLeftDown(Button button) {
        if ((leftButtons & (uint)button) != 0 &&
            (leftButtonsPrev & (uint)button) == 0) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True only on the frame a button goes from held to released, the reverse of GetLeftDown.
    /// </summary>
    public bool GetLeftUp(Button button) {
        if ((leftButtons & (uint)button) == 0 &&
            (leftButtonsPrev & (uint)button) != 0) {
            return true;
        }
        return false;
    }
    //return right controller buttons
    public bool GetRight(Button button) {
        if ((rightButtons & (uint)button) != 0) {
            return true;
        }

        return false;
    }
    public bool GetRightDown(Button button) {
        if ((rightButtons & (uint)button) != 0 &&
            (rightButtonsPrev & (uint)button) == 0) {
            return true;
        }
        return false;
    }
    public bool GetRightUp(Button button) {
        if ((rightButtons & (uint)button) == 0 &&
            (rightButtonsPrev & (uint)button) != 0) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Sends on channel 0 only for a positive amplitude and a connected controller; zero or
    /// negative amplitude sends nothing.
    /// </summary>
    public void SendLeftHaptics(float amplitude, float durration) {
        if (amplitude > 0 && leftControllerLoaded) {
            leftDevice.SendHapticImpulse(0, amplitude, durration);
        }
    }
    public void SendRightHaptics(float amplitude, float durration) {
        if (amplitude > 0 && rightControllerLoaded) {
            rightDevice.SendHapticImpulse(0, amplitude, durration);
        }
    }
    /// <summary>
    /// Pulses the active hand when its ray reports a valid hit; strength is 0.05 times the shared
    /// vibration setting (a setting of 2 gives 0.1) for 0.1 seconds.
    /// </summary>
    public void UIHoverHaptic() {
        if (isRightActive) {
            if (rightControllerLoaded) {
                bool hit = interactorRight.TryGetHitInfo(out Vector3 point, out Vector3 normal, out int index, out bool success);
                if (hit & success) {
                    rightDevice.SendHapticImpulse(0, 0.05f * VibrationSettings.vibrationStrenth, 0.1f);
                }
            }
        } else {
            if (leftControllerLoaded) {
                bool hit = interactorLeft.TryGetHitInfo(out Vector3 point, out Vector3 normal, out int index, out bool success);
                if (hit & success) {
                    leftDevice.SendHapticImpulse(0, 0.05f * VibrationSettings.vibrationStrenth, 0.1f);
                }
            }

        }

    }
    public static XRType xrType;

    public void SetLaserPointer(bool enable) {
        Debug.Log("line render " + enable);

    }
}
