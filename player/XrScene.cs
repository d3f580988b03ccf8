// XR and pointers: the XR rig with its controllers and SenseGlove hands, and the haptics player (persistent); the cockpit's screen
// overlay (video panel, shared mouse and screen pointers, drawing, tool bar); the 3D cockpit's crosshairs; the XrTest scene, for what
// no scene of the code loads (the haptics wave test panel, the desktop laser pointer and its click, tabs, the two-hand glove manager).
using System.Linq;
using System.Reflection;
using SG;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit.Interactors;
using UnityEngine.XR.Interaction.Toolkit.Interactors.Visuals;
using static Build;

static class XrScene
{
    public static void Register() => Scene("XrTest", TestScene);

    // The XR origin on the camera rig: head, hands with ray and controller model loader, a glove hand on each; models stay hidden.
    public static void Managers(GameObject root)
    {
        Child(root, "HapticsManager").AddComponent<HapticsManager>();
        Transform rig = root.transform.Find("CameraController");
        GameObject origin = Child(rig.gameObject, "XROrigin");
        var xr = Add<XRManager>(origin, ("headTransform", rig.Find("MainCamera")), ("recenterOffset", Child(origin, "RecenterOffset").transform),
            ("controllerType", ControllerType.ViveIndex));
        GameObject models = Child(origin, "ControllerModels", false);
        foreach (string model in new[] { "Quest2", "Quest", "Rift", "Vive", "ViveIndex" })
        {
            Child(models, model);
        }
        foreach (string side in new[] { "left", "right" })
        {
            GameObject hand = Child(origin, side == "left" ? "LeftHand" : "RightHand");
            hand.AddComponent<XRRayInteractor>();
            hand.AddComponent<XRInteractorLineVisual>();
            GameObject controller = Child(hand, "Controller", false);
            controller.AddComponent<LineRenderer>();
            var loader = controller.AddComponent<ControllerLoader>();
            foreach (Transform model in models.transform)
            {
                Set(loader, char.ToLower(model.name[0]) + model.name.Substring(1), model.gameObject);
            }
            Set(xr, side + "Hand", hand.transform);
            Set(xr, side + "ControllerLoader", loader);
            GameObject glove = Child(hand, "Glove");
            var tracked = glove.AddComponent<SG_TrackedHand>();
            tracked.rightHanded = side == "right";
            SenseGloveHandLink link = tracked.rightHanded ? glove.AddComponent<SenseGloveRightHand>() : glove.AddComponent<SenseGloveLeftHand>();
            link.sghand = tracked;
            link.fingerMaterials = Enumerable.Range(0, 5).Select(i => new Material { name = "Finger" + i }).ToArray();
        }
    }

    // A screen-space overlay on the cockpit canvas, in pixels from the lower left: the video panel with its pointer flag, shared
    // pointers and drawing; the desktop mouse pointers; the tool bar.
    public static void Cockpit(GameObject canvas)
    {
        // Square until VideoScreenRect fits it to the video's ratio (1280 x 720 on the screen for 16:9).
        RectTransform panel = Rect(canvas, "VideoPanel", Screen.width / 2f, Screen.height / 2f, 1280, 1280);
        // Clicks are read on the video screen from its lower-left corner, over the same area.
        RectTransform screen = Rect(panel.gameObject, "VideoScreen", -640, -640, 1280, 1280);
        screen.pivot = Vector2.zero;
        Add<VideoScreenRect>(panel.gameObject, ("panel", panel), ("videoScreen", screen));
        var cockpit = Add<CockpitController>(canvas, ("videoScreen", panel));
        var trigger = panel.gameObject.AddComponent<EventTrigger>();
        trigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerDown, cockpit.OnScreenPointerDown));
        trigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerUp, cockpit.OnScreenPointerUp));
        GameObject lines = Rect(panel.gameObject, "Lines", 0, 0, 1280, 1280).gameObject;
        GameObject line = Prefab("UILine");
        line.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 1280);
        line.AddComponent<UILineRenderer>();
        Add<ralveLix.LineDrawManager>(lines, ("uiLine", line));
        Add<ScreenPointers>(panel.gameObject, ("leftPointer", Pointer(panel.gameObject, "LeftPointer")), ("rightPointer", Pointer(panel.gameObject, "RightPointer")),
            ("leftPointerLocal", Pointer(panel.gameObject, "LeftPointerLocal", false)), ("rightPointerLocal", Pointer(panel.gameObject, "RightPointerLocal", false)));

        GameObject mice = Child(canvas, "MousePointers");
        Add<MouseIcons>(mice, ("leftPointer", Pointer(mice, "LeftMouse")), ("rightPointer", Pointer(mice, "RightMouse")),
            ("localMousePointer", Pointer(mice, "LocalMouse")));

        GameObject bar = Child(canvas, "ToolBar");
        RectTransform tools = Rect(bar, "ButtonBase", 0, 0, 0, 45);
        tools.gameObject.AddComponent<CanvasGroup>();
        ToggleButtonImage Tool(string name, string label) => Button(tools.gameObject, name, label, null).gameObject.AddComponent<ToggleButtonImage>();
        Add<MouseFuntionSelection>(bar, ("MouseButton", Button(bar, "MouseButton", "Tools", null)), ("buttonBase", tools),
            ("noneButton", Tool("NoneButton", "None")), ("drawingButton", Tool("DrawButton", "Draw")), ("locationButton", Tool("LocationButton", "Location")),
            ("addmarkerButton", Tool("AddMarkerButton", "Add marker")), ("removeMarkerButton", Tool("RemoveMarkerButton", "Remove marker")),
            ("videoFocusButton", Tool("VideoFocusButton", "Video focus")));
    }

    // The crosshairs of the other seat in the 3D cockpit model.
    public static void Cockpit3D(GameObject cockpit)
    {
        GameObject canvas = Child(cockpit, "CrosshairCanvas");
        Add<MouseIcons3D>(canvas, ("leftPointer", Pointer(canvas, "LeftCrosshair")), ("rightPointer", Pointer(canvas, "RightCrosshair")));
    }

    static void TestScene()
    {
        Events();
        GameObject canvas = Root("XrTestCanvas");
        GameObject panel = Child(canvas, "HapticsTest");
        var test = panel.AddComponent<HapticsTest>();
        foreach (string text in new[] { "amplitudeText", "durationText", "totalDurationText", "scaleText", "durationTextRight", "totalDurationTextRight",
            "scaleTextRight", "debugText" })
        {
            Set(test, text, Child(panel, char.ToUpper(text[0]) + text.Substring(1)).AddComponent<TextMeshProUGUI>());
        }
        // Its buttons: each public method without arguments, as the scene wires them.
        foreach (MethodInfo m in typeof(HapticsTest).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(m => m.GetParameters().Length == 0))
        {
            Button(panel, m.Name, m.Name, (UnityAction)m.CreateDelegate(typeof(UnityAction), test));
        }
        foreach (Toggle side in new[] { Toggle(panel, "LeftController", "Left"), Toggle(panel, "RightController", "Right") })
        {
            side.isOn = true;
            side.onValueChanged.AddListener(side.name == "LeftController" ? test.LeftControllerValueChanged : test.RightControolerValueChanged);
        }

        // The desktop laser from a stand-in controller to the mouse ray, and its click on a box on layer 8 five units before the camera.
        GameObject laser = Root("PCPointer");
        laser.AddComponent<LineRenderer>();
        Transform controller = Child(laser, "Controller").transform;
        Add<PCPointerVisualize>(laser, ("controllerTransform", controller), ("layerMask", (LayerMask)(1 << 8)));
        Add<StandaloneRaycast>(laser, ("controllerTransform", controller), ("layerMask", (LayerMask)(1 << 8)));
        Transform eye = Camera.main.transform;
        Toggle box = Toggle(Root("ClickBox"), "Box", "Box");
        box.gameObject.layer = 8;
        box.transform.position = eye.position + eye.forward * 5;
        box.gameObject.AddComponent<BoxCollider>();

        GameObject tabs = Child(canvas, "Tabs");
        Add<TabControl>(tabs, ("tabNormalSprite", new Sprite { name = "tab" }), ("tabHighlightSprite", new Sprite { name = "tab_selected" }));
        foreach (string name in new[] { "General", "Video", "Controls" })
        {
            GameObject tab = Button(tabs, name + "Tab", name, null).gameObject;
            Set(tab.AddComponent<Tab>(), "page", Child(canvas, name + "Page", name == "General"));
            Child(tab, "Icon").AddComponent<Image>().gameObject.AddComponent<TabIcon>();
        }

        // Both glove hands read by one manager.
        GameObject gloves = Root("Gloves");
        SG_TrackedHand right = Child(gloves, "RightHand").AddComponent<SG_TrackedHand>();
        right.rightHanded = true;
        Add<SenseGloveManager>(gloves, ("leftHand", Child(gloves, "LeftHand").AddComponent<SG_TrackedHand>()), ("rightHand", right));
    }

    static RectTransform Rect(GameObject parent, string name, float x, float y, float width, float height, bool active = true)
    {
        var rect = Child(parent, name, active).AddComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static RectTransform Pointer(GameObject parent, string name, bool active = true)
    {
        RectTransform pointer = Rect(parent, name, 0, 0, 32, 32, active);
        pointer.gameObject.AddComponent<Image>();
        return pointer;
    }
}
