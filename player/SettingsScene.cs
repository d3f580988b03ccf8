// Settings and the rest: analytics among the persistent managers; the menu's device check; on the flat pilot and crew screens the
// settings button and panel (calibration, push-to-talk, location sharing, UI tier), the help panel and first-time help, the exit
// button, the observers' seat and crew prefabs and the role and mode visibility components; the cockpit objects of the cockpit
// scene; the 3D briefing's extras; the first-person screen's parts and the exit of the cockpitVR test scene. Test scenes for what no
// scene of the code loads: DevTools (event bus test, layout file generator, telemetry recorder, gamepad focus, line, command buffer
// and texture tests), TelemetryReplay (the recorded data.json played back, and recorded again) and CurvedUISamples.
using System.IO;
using System.Linq;
using CurvedUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

static class SettingsScene
{
    static GameObject assets, observerSeat, observerCrew;

    public static void Register()
    {
        Scene("DevTools", DevTools);
        Scene("TelemetryReplay", TelemetryReplay);
        Scene("CurvedUISamples", CurvedUISamples);
    }

    public static void Managers(GameObject root) => Child(root, "Analytics").AddComponent<AnalyticsInit>();

    // A UI event of a button (its click, or an event trigger's entry) calls method of target; it holds on prefab copies.
    static void On(GameObject go, Component target, string method, EventTriggerType? trigger = null) =>
        Add<UiEvent>(go, ("target", target), ("method", method), ("trigger", trigger == null ? -1 : (int)trigger));

    static GameObject Button(GameObject parent, string name, Component target = null, string method = null)
    {
        GameObject go = Build.Button(parent, name, name, null).gameObject;
        if (target != null)
        {
            On(go, target, method);
        }
        return go;
    }

    // A button that the scene wires to SetActive(show) on an object.
    static void Shows(GameObject button, GameObject target, bool show) => Add<SetActiveOnClick>(button, ("target", target), ("active", show));

    static Sprite Sprite(string name) => new Sprite { name = name };

    // The device check beside the menu: the ratings, the bandwidth result, Start, Cancel and Done; a menu button opens it.
    public static void Menu(MainMenu menu)
    {
        GameObject check = Root("ResourceCheck");
        GameObject window = Child(check, "ResourceCanvas", false);
        Image Rating(string name) => Child(Text(window, name, name).gameObject, "Check").AddComponent<Image>();
        var resource = Add<ResourceCheck>(check, ("cpuCheckImage", Rating("CPU")), ("gpuCheckImage", Rating("GPU")), ("memoryCheckImage", Rating("Memory")),
            ("bandwidthCheckImage", Rating("Bandwidth")), ("bandwidthText", Child(window, "BandwidthText").AddComponent<TextMeshProUGUI>()),
            ("bandwidthLoading", Child(window, "Loading", false)));
        resource.startButton = Build.Button(window, "StartButton", "Start", resource.StartBandwidthTest).gameObject;
        resource.cancelButton = Build.Button(window, "CancelButton", "Cancel", resource.CancelTest).gameObject;
        resource.cancelButton.SetActive(false);
        resource.DoneButton = Build.Button(window, "DoneButton", "Done", menu.ResourceTestDoneClicked).gameObject;
        Build.Button(menu.mainmenuObject, "DeviceCheckButton", "Device check", menu.ResourceTestClicked);
    }

    // Prefabs of the observers' seat and crew panel, kept for the run: the cockpit's screens and the 3D briefing place them.
    static void Assets()
    {
        assets = Root("SettingsAssets", false);
        Object.DontDestroyOnLoad(assets);
        observerSeat = Child(assets, "ObserverSeat");
        Transform[] Points(string name, params Vector3[] at) => at.Select((p, i) =>
        {
            Transform t = Child(observerSeat, name + i).transform;
            t.localPosition = p;
            return t;
        }).ToArray();
        Add<ObserverMovement>(observerSeat, ("singleSeatpoints", Points("Seat", new Vector3(0.311f, 0.819f, -1.143f), new Vector3(-0.4f, 0.819f, -1.2f), new Vector3(0.9f, 0.819f, -1.2f))),
            ("twoSeatpoints", Points("TwoSeat", new Vector3(0.311f, 0.819f, -1.143f), new Vector3(-0.5f, 0.9f, -1.6f))));
        GameObject label = Child(assets, "SeatLabel");
        Text(label, "Text", "Observer seat");
        Add<LoadByClientType>(observerSeat, ("observer3d", true), ("objectToLoad", label));
        Add<EnableByClientType>(observerSeat, ("observer3d", true), ("objectToLoad", Child(observerSeat, "SeatMarkers", false)));
        Text(observerSeat, "ControllerHint", "Pull the trigger to change seats").gameObject.AddComponent<DisableByPaltform>().macos = true;

        observerCrew = Child(assets, "ObserverCrew");
        foreach (int id in new[] { 1, 2 })
        {
            GameObject holder = Child(observerCrew, "CrewHelp" + id);
            GameObject screen = Child(holder, "Screen", false);
            Text(screen, "Text", "Crew help " + id);
            Add<CrewHelpScreen>(holder, ("helpId", id), ("helpScreen", screen), ("closeButton", Build.Button(screen, "CloseButton", "Close", null)));
        }
    }

    // The flat pilot screen and the crew screen (called while each is built, before the crew screen copies the pilot's panels).
    public static void PilotScreen(GameObject screen, CockpitObjectLoader loader)
    {
        if (!assets)
        {
            Assets();
        }
        // Only 3D observers use these, and they get the crew screen.
        if (screen.name == "CrewScreen")
        {
            Set(loader, "publicObserverSeat", observerSeat);
            Set(loader, "ObserverCrewPrefab", observerCrew);
        }
        GameObject panels = loader.gameObject;
        panels.transform.Find("Presets").gameObject.AddComponent<DisableForObserver>();

        // The settings button that the config shows, and its panel beside it in the panels.
        GameObject settings = panels.transform.Find("SettingsButton").gameObject;
        settings.AddComponent<Image>();
        settings.AddComponent<UnityEngine.UI.Button>();
        Text(settings, "Text", "Settings");
        settings.AddComponent<SettingsButton>();
        GameObject panel = Child(panels, "SettingsPanel", false);
        Shows(settings, panel, true);
        Shows(Button(panel, "CloseButton"), panel, false);
        var calibration = panel.AddComponent<CompassVideoCalibration>();
        Text Row(string name, params (string button, string click, string pressed, string released)[] buttons)
        {
            GameObject row = Child(panel, name);
            Text text = Text(row, "Value", "");
            foreach (var (button, click, pressed, released) in buttons)
            {
                GameObject b = Button(row, button, calibration, click);
                if (pressed != null)
                {
                    On(b, calibration, pressed, EventTriggerType.PointerDown);
                    On(b, calibration, released, EventTriggerType.PointerUp);
                }
            }
            return text;
        }
        Set(calibration, "altitudeText", Row("Altitude", ("Up", "AltitudeIncrease", "AltitudeIncresePressed", "AltitudeIncreseRelease"),
            ("Down", "AltitudeDecrease", "AltitudeDecreasePressed", "AltitudeDecreaseRelease")));
        Set(calibration, "videoLagText", Row("VideoLag", ("Up", "VideoLagIncrease", "VideoLagIncresePressed", "VideoLagIncreseRelease"),
            ("Down", "VideoLagDecrease", "VideoLagnDecreasePressed", "VideoLagnDecreaseRelease")));
        Set(calibration, "unitsText", Row("Units", ("Change", "OnUnitsChange", null, null)));
        Set(calibration, "pushToTalkText", Row("PushToTalk", ("Toggle", "OnPushToTalk", null, null)));
        Set(calibration, "pushToTalkObject", panel.transform.Find("PushToTalk").gameObject);
        Set(calibration, "shareLocationText", Row("ShareLocation", ("Toggle", "OnShareLocation", null, null)));
        Set(calibration, "shareLocationObject", panel.transform.Find("ShareLocation").gameObject);
        GameObject gps = Button(panel, "ShareGPSButton");
        var share = Add<ShareGPSButton>(gps, ("iconImage", Child(gps, "Icon").AddComponent<Image>()), ("normalColor", Color.white), ("selectedColor", Color.green),
            ("highlightColor", Color.yellow), ("highlightSelectColor", Color.cyan));
        On(gps, share, "OnShateGPSClicked");
        GameObject tier = Button(panel, "TierToggle");
        Add<ConfigChange>(tier, ("toggleButton", tier.GetComponent<UnityEngine.UI.Button>()), ("basicOn", Sprite("basic_on")), ("basicOff", Sprite("basic_off")));

        // The help panel, shared with the crew, and the first-time help screen of basic mode.
        GameObject help = Child(screen, "Help");
        GameObject helpPanel = Child(help, "HelpPanel", false);
        var control = Add<HelpControl>(help, ("helpPanel", helpPanel), ("helpImage", Child(helpPanel, "Image").AddComponent<Image>()),
            ("freeFlightSprite", Sprite("help_freeflight")), ("tourismSprite", Sprite("help_tourism")), ("gimbalTourSprite", Sprite("help_gimbal")));
        control.helpButton = Button(help, "HelpButton", control, "OnOpen").GetComponent<UnityEngine.UI.Button>();
        control.helpButton2 = Button(help, "HelpButton2", control, "OnOpen").GetComponent<UnityEngine.UI.Button>();
        control.helpButton2.gameObject.AddComponent<DisableOnGameMode>();
        Button(helpPanel, "CloseButton", control, "OnClose");
        GameObject basic = Child(screen, "BasicHelp", false);
        Add<BasicModeHelpGimbal>(basic, ("bg", basic.AddComponent<Image>()), ("gimbal", Sprite("help_basic_gimbal")));
        Shows(Button(basic, "CloseButton"), basic, false);
        Add<BasicModeHelp>(screen, ("helpId", "basicHelp"), ("helpScreen", basic));

        GameObject buttons = Child(screen, "CockpitButtons");
        Button(buttons, "ExitButton", buttons.AddComponent<CockpitButtons>(), "OnExitClicked");
    }

    // The objects that the operator places in the cockpit, from the serialized prefabs, each with its colour receiver.
    public static void Cockpit()
    {
        GameObject objects = Root("CockpitObjects");
        GameObject Robot(string name)
        {
            GameObject prefab = Prefab(name);
            prefab.AddComponent<MeshRenderer>();
            prefab.AddComponent<ObjectColor>();
            return prefab;
        }
        Add<CockpitObjectsController>(objects, ("followCamTrans", Child(objects, "HeadFollow").transform), ("robotPrefab", Robot("cholera")),
            ("robotHandsPrefab", Robot("choleraHands")), ("robotLeftHand", Robot("leftHand")), ("robotRightHand", Robot("rightHand")),
            ("robotLeftWrist", Robot("leftWrist")), ("robotRightWrist", Robot("rightWrist")));
    }

    // The 3D briefing (mission): the observers' seat and crew panel, and the crew help once per device.
    public static void Briefing(GameObject canvas)
    {
        if (SceneManager.ActiveSceneName == "mission")
        {
            GameObject crewHelp = Child(canvas, "CrewHelp", false);
            Text(crewHelp, "Text", "Welcome to the crew");
            Add<LoadObjectsMission3D>(Child(canvas, "Mission3D"), ("publicObserverSeat", observerSeat), ("observerCrewPrefab", observerCrew), ("crewHelp", crewHelp));
        }
    }

    // cockpitVR: the first-person screen's parts (homing, tilt and pan, depth, zoom), its size slider, and the exit.
    public static void VR(GameObject root)
    {
        GameObject firstPerson = root.transform.Find("FirstPerson").gameObject;
        GameObject homing = Child(firstPerson, "ScreenHoming"), rotation = Child(homing, "ScreenRotation"), group = Child(rotation, "ScreenGroup");
        group.transform.localPosition = new Vector3(0, 0, -7.8f);
        var screen = firstPerson.GetComponent<FirstPersonCockpitController>();
        Set(screen, "screenHomingParent", homing.transform);
        Set(screen, "screenRotationParent", rotation.transform);
        Set(screen, "screenGroupTrans", group.transform);
        Set(screen, "screenTrans", Child(group, "Screen").transform);
        GameObject size = Child(root, "SizeSlider");
        Add<StereoZoomControl>(size, ("slider", size.AddComponent<Slider>()));
        GameObject buttons = Child(root, "CockpitButtons");
        var exit = Add<CockpitButtons>(buttons, ("sizeSlider", size), ("screenModeObject", firstPerson.transform.Find("ScreenModeButton").gameObject));
        Build.Button(buttons, "ExitButton", "Exit", exit.OnExitClicked);
    }

    // Developer tools that nothing loads, as a developer runs them.
    static void DevTools()
    {
        Events();
        GameObject canvas = Root("DevToolsCanvas");
        canvas.AddComponent<EventsTester>();
        Build.Button(canvas, "GenerateLayoutsButton", "Generate layout files", ConfigJSONGenarator.GenarateFiles);
        Root("Telemetry").AddComponent<RecordData>();
        GameObject target = Build.Button(canvas, "FocusTarget", "Focus target", null).gameObject;
        Build.Button(canvas, "FocusButton", "Focus with a gamepad", () => GameStateManager.instace.SelectGamePadButton(target));
        GameObject line = Child(canvas, "LineTest");
        RectTransform Point(string name, float x, float y)
        {
            var r = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            r.SetParent(line.transform, false);
            r.anchoredPosition = new Vector2(x, y);
            return r;
        }
        Add<LineTest>(line, ("p1", Point("P1", 0, 0)), ("p2", Point("P2", 100, 0)), ("line", Point("Line", 0, 0)));
        Child(canvas, "CommandBufferTest").AddComponent<CommandBuffeTrest>();
        Child(canvas, "TextureTest").AddComponent<CreateTextureFromBytes>();
    }

    // The telemetry recorded into data.json, played back as the DroneData asset made from it, and recorded again.
    static void TelemetryReplay()
    {
        var data = ScriptableObject.CreateInstance<DroneData>();
        Newtonsoft.Json.JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(Application.persistentDataPath, "data.json")), data);
        Add<PlayData>(Root("Replay"), ("data", data));
        Root("Telemetry").AddComponent<RecordData>();
    }

    // The CurvedUI samples: the animated ring fill, colour buttons on a cube, an element dragged between two curved canvases (the
    // second one before the camera), the mouse-aimed gun and its laser, an object kept on the curved surface, the parallax layers.
    static void CurvedUISamples()
    {
        Events();
        Root("CameraControl").AddComponent<CUI_CameraController>();
        GameObject ring = Root("MainframeCanvas");
        ring.AddComponent<CurvedUISettings>();
        Text(ring, "Text", "");
        ring.AddComponent<CUI_AnimateCurvedFillOnStart>();

        GameObject cube = Root("ColorCube");
        cube.AddComponent<MeshRenderer>();
        var color = cube.AddComponent<CUI_ChangeColor>();
        Build.Button(ring, "BlueButton", "Blue", color.ChangeColorToBlue);
        Build.Button(ring, "CyanButton", "Cyan", color.ChangeColorToCyan);
        Build.Button(ring, "WhiteButton", "White", color.ChangeColorToWhite);

        GameObject first = Root("CanvasA");
        first.AddComponent<CurvedUISettings>();
        var item = (RectTransform)new GameObject("Item", typeof(RectTransform)).transform;
        item.SetParent(first.transform, false);
        item.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        item.gameObject.AddComponent<CUI_DragBetweenCanvases>();
        Transform eye = Camera.main.transform;
        GameObject second = Root("CanvasB");
        second.transform.position = eye.position + eye.forward * 5;
        second.transform.rotation = eye.rotation;
        second.transform.localScale = new Vector3(4, 4, 0.1f);
        second.AddComponent<CurvedUISettings>();
        second.AddComponent<BoxCollider>();
        GameObject marker = Child(Child(second, "Anchor"), "Marker");
        marker.transform.localPosition = new Vector3(1, 1, 0);
        Add<CUI_OrientOnCurvedSpace>(marker, ("mySettings", second.GetComponent<CurvedUISettings>()));

        GameObject gun = Root("Gun");
        Add<CUI_GunMovement>(gun, ("mySettings", second.GetComponent<CurvedUISettings>()), ("pivot", gun.transform));
        Add<CUI_GunController>(gun, ("ControlledCanvas", second.GetComponent<CurvedUISettings>()), ("LaserBeamTransform", Child(gun, "Laser").transform));

        GameObject inventory = Root("Inventory");
        Add<CUI_inventory_paralax>(inventory, ("front", Child(inventory, "Front").transform), ("back", Child(inventory, "Back").transform));
    }
}

// What a scene file's persistent UI event SetActive(bool) does, on a prefab too: Instantiate remaps its target to the copy's object.
sealed class SetActiveOnClick : MonoBehaviour
{
    public GameObject target = null;
    public bool active = true;

    void Awake() => GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => target.SetActive(active));
}
