// Flying: the input hub and the headset report among the persistent managers; on the flat pilot screen the disk, keys and sticks
// (InputCommands), take-off and land, the presets, camera tilt, zoom, torch, control handover, seat mode, the gamepad cursor and
// the engine sound. The arrangements that the start never reaches are test scenes, loaded by name once in the cockpit (they
// replace the flat pilot screen, so that no command is sent twice): cockpit3D (the 3D cockpit model's PilotCockpitUI, with a
// mouse-look camera), cockpitMobile (the twin on-screen sticks), cockpitGamepad (the gamepad-only controls) and cockpitVR (the
// 3D cockpit and the first-person screen of a headset).
using System.Reflection;
using cowsins;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

static class FlightScene
{
    public static void Register()
    {
        Scene("cockpit3D", Cockpit3D);
        Scene("cockpitMobile", Mobile);
        Scene("cockpitGamepad", GamepadOnly);
        Scene("cockpitVR", VR);
    }

    public static void Managers(GameObject root)
    {
        Child(root, "RalveLixInputManager").AddComponent<RalveLixInputManager>();
        Child(root, "OVRTemp").AddComponent<OVRTemp>();
    }

    // The cockpit model of the session: its end-of-flight message.
    public static void Cockpit(GameObject canvas)
    {
        GameObject end = Child(canvas, "FlightComplete", false);
        Text(end, "Text", "Flight complete");
        Add<DroneModelManager>(canvas, ("endMessage", end));
    }

    static RectTransform Rect(GameObject parent, string name, float width, float height)
    {
        var r = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        r.SetParent(parent.transform, false);
        r.sizeDelta = new Vector2(width, height);
        return r;
    }

    static GameObject Picture(GameObject parent, string name) => Rect(parent, name, 100, 100).gameObject.AddComponent<Image>().gameObject;

    // A button whose object carries an Image, as the scripts' GetComponent<Image>() calls expect; a click calls method of target.
    static Button ImageButton(GameObject go, string label, Component target = null, string method = null)
    {
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        Text(go, "Text", label);
        if (target != null)
        {
            On(go, target, method);
        }
        return b;
    }

    // A UI event of the object (its button's click, slider's or toggle's change, or an event trigger's entry) calls method of target.
    static void On(GameObject go, Component target, string method, EventTriggerType? trigger = null) =>
        Add<UiEvent>(go, ("target", target), ("method", method), ("trigger", trigger == null ? -1 : (int)trigger));

    // Take-off and land with their clips, the control mode, and the engine emitters with the voice cues.
    static InputCotrol Controls(GameObject parent)
    {
        GameObject go = Child(parent, "FlightControl");
        var control = go.AddComponent<InputCotrol>();
        Add<OVRInputDrone>(go, ("controlModeText", Text(go, "ControlModeText", "Control 1")));
        GameObject sound = Child(parent, "EngineSound");
        DroneEngineSound Emitter(string name)
        {
            GameObject e = Child(sound, name);
            e.AddComponent<AudioSource>();
            return e.AddComponent<DroneEngineSound>();
        }
        Add<DroneSoundManager>(sound, ("frontLeft", Emitter("FrontLeft")), ("frontRight", Emitter("FrontRight")), ("backLeft", Emitter("BackLeft")),
            ("backRight", Emitter("BackRight")));
        sound.AddComponent<VoiceCommandsManager>();
        return control;
    }

    // The flat pilot screen's flight controls; the config shows the take-off, tilt, zoom and handover buttons.
    public static void PilotScreen(GameObject panels)
    {
        GameObject controls = Child(panels, "Controls");
        RectTransform disk = Rect(controls, "Disk", 120, 120);
        disk.gameObject.AddComponent<Image>();
        disk.gameObject.AddComponent<VRDraggable>();
        Add<DroneDiskControl>(disk.gameObject, ("joyStickControlImage", disk.GetComponent<Image>()), ("joyStickImage", Picture(disk.gameObject, "Sprite").GetComponent<Image>()));
        var input = Add<InputCommands>(panels, ("joystick", disk), ("thumbPos", Rect(Child(controls, "ThumbPad"), "Thumb", 20, 20)), ("controlObject", controls));
        On(disk.gameObject, input, "OnDiskEnable", EventTriggerType.PointerDown);
        On(disk.gameObject, input, "OnDiskDisable", EventTriggerType.PointerUp);

        InputCotrol control = Controls(panels);
        GameObject takeoff = panels.transform.Find("TakeofflandButton").gameObject;
        ImageButton(takeoff, "Take off / Land", control, "JumpPressed");
        takeoff.AddComponent<SelectedButtonWhenEnable>();
        Add<ButtonManager>(panels, ("buttons", new[] { takeoff.AddComponent<ToggleButton>() }));
        ImageButton(Child(panels, "LiveButton"), "Live / Virtual", control, "OnLiveButtonClicked");

        GameObject presets = Child(panels, "Presets");
        Add<PresetControls>(presets, ("p1Rect", PresetButton(presets, "P1")), ("p2Rect", PresetButton(presets, "P2")), ("p3Rect", PresetButton(presets, "P3")));

        GameObject tilt = panels.transform.Find("CameratiltButton").gameObject;
        var tiltReset = ImageButton(Child(tilt, "TiltReset"), "Reset");
        Add<CameraTiltControl>(tilt, ("tiltUp", Picture(tilt, "TiltUp")), ("tiltDown", Picture(tilt, "TiltDown")), ("tiltReset", tiltReset.gameObject),
            ("tiltText", Child(tilt, "TiltText").AddComponent<TextMeshProUGUI>()));

        GameObject zoom = panels.transform.Find("CamerazoomButton").gameObject;
        var slider = Rect(zoom, "ZoomSlider", 200, 20).gameObject.AddComponent<Slider>();
        slider.maxValue = 100;
        GameObject buttons = Child(zoom, "ZoomButtons");
        var zoomControl = Add<ZoomControl>(zoom, ("zoomSlider", slider));
        zoomControl.zoomParent = buttons;
        zoomControl.zoomInObject = Picture(buttons, "ZoomIn");
        zoomControl.zoomOutObject = Picture(buttons, "ZoomOut");
        zoomControl.resetObject = ImageButton(Child(buttons, "ZoomReset"), "Reset").gameObject;
        zoomControl.zoomText = Child(zoom, "ZoomText").AddComponent<TextMeshProUGUI>();
        On(slider.gameObject, zoomControl, "OnSliderValueChange");
        On(slider.gameObject, zoomControl, "OnSliderPointerDown", EventTriggerType.PointerDown);
        On(slider.gameObject, zoomControl, "OnSliderPointerUp", EventTriggerType.PointerUp);

        GameObject torch = Child(panels, "TorchButton");
        ImageButton(torch, "Torch");
        torch.AddComponent<VideoBrightnessControl>();

        GameObject handover = panels.transform.Find("ChangecontrolButton").gameObject;
        var change = handover.AddComponent<PilotControlUserChange>();
        ImageButton(handover, "Control", change, "OnClicked");

        GameObject seatMode = Child(panels, "SeatModeButton");
        ImageButton(seatMode, "Full control");
        seatMode.AddComponent<ToggleButtonImage>();
        seatMode.AddComponent<SeatModeControl>();

        RectTransform area = Rect(panels, "GamepadCursorArea", 1920, 1080);
        Add<GamePadCursor>(area.gameObject, ("cursor", Rect(area.gameObject, "Cursor", 10, 10)));
        Picture(panels, "GamepadIcon").AddComponent<GamePadIcon>();
    }

    static RectTransform PresetButton(GameObject parent, string name)
    {
        RectTransform r = Rect(parent, name, 60, 30);
        ImageButton(r.gameObject, name);
        return r;
    }

    // A test scene replaces the flat pilot screen that CockpitLoader placed; the 3D seats and the video stay.
    static GameObject TestScene(string name)
    {
        Object.Destroy(CockpitLoader.pilotcockPit);
        Events();
        return Root(name);
    }

    // The 3D cockpit model's screen: PilotCockpitUI relays its joystick, keys and armrest sticks, with its take-off, land, handover,
    // control-mode, preset and move controls; a mouse-look camera looks around the cockpit.
    static void Cockpit3D()
    {
        GameObject model = TestScene("PilotCockpit");
        InputCotrol control = Controls(model);
        GameObject ui = Child(model, "CockpitUI");
        var cockpit = ui.AddComponent<PilotCockpitUI>();
        cockpit.joystick = Rect(ui, "Joystick", 120, 120);
        cockpit.joystick.gameObject.AddComponent<VRDraggable>();
        On(cockpit.joystick.gameObject, cockpit, "OnDiskEnable", EventTriggerType.PointerDown);
        On(cockpit.joystick.gameObject, cockpit, "OnDiskDisable", EventTriggerType.PointerUp);
        cockpit.warnigMessages = Child(model, "Warnings").AddComponent<WarningMessages>();
        foreach (string bar in new[] { "sheildFrontCollect", "sheildBackCollect", "sheildLeftCollect", "sheildRightCollect", "scanCollect", "powerCollect",
            "healthCollect", "ammoCollect", "powerCollect360", "healthCollect360", "ammoCollect360" })
        {
            Set(cockpit, bar, Child(ui, bar).AddComponent<PowerUpCollect>());
        }
        foreach (string n in new[] { "1", "2", "3" })
        {
            RectTransform preset = PresetButton(ui, "P" + n);
            Set(cockpit, $"p{n}Rect", preset);
            On(preset.gameObject, cockpit, $"OnPreset{n}Clicked");
        }
        var move = Rect(ui, "MoveSlider", 200, 20).gameObject.AddComponent<Slider>();
        Set(cockpit, "forwardSlider", move);
        On(move.gameObject, cockpit, "OnSendMoveSlider");
        ImageButton(Child(ui, "TakeOffButton"), "Take off", control, "JumpPressed");
        ImageButton(Child(ui, "LandButton"), "Land", cockpit, "OnLandClicked");
        ImageButton(Child(ui, "SwitchControlButton"), "Switch control", cockpit, "OnSwitchControl");
        ImageButton(Child(ui, "ControlModeButton"), "Control mode", cockpit, "OnControlModeChange");
        GameObject camera = Child(model, "CockpitCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<MouseFollow>();
        RaceScene.Cockpit3D(ui, cockpit);
    }

    // The mobile cockpit: twin on-screen sticks, the gamepad sticks and the jump (take-off/land) button.
    static void Mobile()
    {
        GameObject canvas = TestScene("MobileCanvas");
        InputCotrol control = Controls(canvas);
        ImageButton(Child(canvas, "JumpButton"), "Take off / Land", control, "JumpPressed");
        Joystick Stick(string name) => Rect(canvas, name, 200, 200).gameObject.AddComponent<Joystick>();
        Joystick left = Stick("LeftStick"), right = Stick("RightStick");
        Add<MobileJoysticInput>(canvas, ("leftJoystick", left), ("rightJoystick", right), ("leftJoystickImage", left.gameObject.AddComponent<Image>()),
            ("rightJoystickImage", right.gameObject.AddComponent<Image>()));
    }

    // Flying with a gamepad alone.
    static void GamepadOnly()
    {
        GameObject canvas = TestScene("GamepadCanvas");
        InputCotrol control = Controls(canvas);
        ImageButton(Child(canvas, "TakeOffButton"), "Take off / Land", control, "JumpPressed");
        canvas.AddComponent<GamepadDroneControls>();
    }

    // A headset's cockpit: the 3D cockpit with the local avatar, or the first-person screen that the head aims and the screen-mode
    // button fixes; the button between them.
    static void VR()
    {
        GameObject root = TestScene("VRCockpit");
        GameObject cockpit3D = Child(root, "Cockpit3D");
        Child(cockpit3D, "Avatar").AddComponent<AvatarBase>();
        GameObject firstPerson = Child(root, "FirstPerson");
        firstPerson.AddComponent<FirstPersonCockpitController>();
        ImageButton(Child(firstPerson, "ScreenModeButton"), "Fixed screen").gameObject.AddComponent<ScreenModeChange>();
        Add<DualCockpitController>(root, ("cockpit3D", cockpit3D), ("cockpitFirstPerson", firstPerson));
        ImageButton(Child(root, "CockpitChangeButton"), "3D / first person").gameObject.AddComponent<CockpitChangeButton>();
        SettingsScene.VR(root);
    }
}

// What a scene file's persistent UI event does, on a prefab too: Instantiate remaps its target to the copy's component, and the
// copy's button click, slider or toggle change or event-trigger entry calls the method once it wakes.
sealed class UiEvent : MonoBehaviour
{
    public Component target = null;
    public string method = null;
    public int trigger = -1;

    void Awake()
    {
        MethodInfo m = target.GetType().GetMethod(method);
        void Call(object arg) => m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
        if (trigger >= 0)
        {
            EventTrigger events = GetComponent<EventTrigger>() ?? gameObject.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = (EventTriggerType)trigger };
            entry.callback.AddListener(Call);
            events.triggers.Add(entry);
        }
        else if (GetComponent<Slider>() is Slider slider)
        {
            slider.onValueChanged.AddListener(v => Call(v));
        }
        else if (GetComponent<Toggle>() is Toggle toggle)
        {
            toggle.onValueChanged.AddListener(v => Call(v));
        }
        else
        {
            GetComponent<Button>().onClick.AddListener(() => Call(null));
        }
    }
}
