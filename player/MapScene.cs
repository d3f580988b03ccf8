// The map (MapControl: the backend's map image with the mission icons, tour places, trail and drone arrow, the other drones and the
// place detail) in the briefing (the tour variant beside it; the tilting screen in the 3D rooms), on the pilot screen (CockpitMap) and on
// the cockpit model (MapSizeController); the street-address label of the cockpit; the drone manager that reads the other drones.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

static class MapScene
{
    // The map's prefabs are assets: built once, kept for the whole run under an inactive root.
    static GameObject assets;

    static GameObject Asset(string name, string sprite = null)
    {
        if (!assets)
        {
            assets = Root("MapAssets", false);
            UnityEngine.Object.DontDestroyOnLoad(assets);
        }
        return Picture(assets, name, sprite);
    }

    static GameObject Picture(GameObject parent, string name, string sprite)
    {
        GameObject go = Rect(parent, name);
        go.AddComponent<Image>().sprite = new Sprite { name = sprite };
        return go;
    }

    static GameObject Rect(GameObject parent, string name, bool active = true)
    {
        GameObject go = Child(parent, name, active);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2((float)MapData.mapImageWidth, (float)MapData.mapImageHeight);
        return go;
    }

    static GameObject dot, droneIcon, place;
    static (string field, GameObject prefab)[] icons;

    static void Prefabs()
    {
        if (dot)
        {
            return;
        }
        dot = Asset("MapDot", "dot");
        droneIcon = Asset("DroneIcon", "drone");
        Add<MapDronePath>(droneIcon, ("pathDot", Asset("DroneDot", "dot")), ("dotParent", droneIcon.transform));
        place = Asset("PlaceButton", "place");
        Add<MapTourishItem>(place, ("_image", place.GetComponent<Image>()), ("mapButton", place.AddComponent<Button>()),
            ("numberText", Text(place, "Number", "")), ("locationImage", Child(place, "Icon").AddComponent<RawImage>()));
        icons = new[] { ("mapDotPrefab", dot), ("portalIconPrefab", Asset("PortalIcon", "portal")), ("defenseIconPrefab", Asset("DefenseIcon", "defense")),
            ("diskIconPrefab", Asset("DiskIcon", "disk")), ("ringIconPrefab", Asset("RingIcon", "ring")), ("takeoffIcon", Asset("TakeoffIcon", "takeoff")),
            ("tourismButtonPrefab", place) };
    }

    // The virtual objects that the cockpit shows, with the drone manager that turns "p_xy" into the other drones.
    public static void Managers(GameObject root)
    {
        var state = root.transform.Find("GameStateManager").GetComponent<GameStateManager>();
        state.virtualObject = Child(state.gameObject, "VirtualObjects", false);
        GameObject drone = Asset("VirtualDrone");
        drone.AddComponent<VirtualDroneControl>();
        state.droneManager = Add<DroneManager>(Child(state.virtualObject, "DroneManager"), ("dronePrefab", drone), ("droneLocalPrefab", drone));
    }

    // One map, as large as its image; the place detail opens on a tour place.
    static MapControl Map(GameObject parent, string name, bool active = true)
    {
        Prefabs();
        GameObject map = Rect(parent, name, active);
        var control = map.AddComponent<MapControl>();
        Set(control, "mapImage", Child(map, "MapImage").AddComponent<RawImage>());
        Set(control, "objectsParent", Rect(map, "Objects").transform);
        Set(control, "droneArrow", Picture(map, "DroneArrow", "arrow").transform);
        Add<MapDronePathManager>(Rect(map, "Drones"), ("droneIconPrefab", droneIcon));
        foreach (var (field, prefab) in icons)
        {
            Set(control, field, prefab);
        }
        Set(control, "icons", new Texture[] { new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = "placeIcon" } });
        Click(Button(map, "ViewButton", "Satellite", null), control, nameof(control.ChangeMap));
        GameObject detail = Child(map, "PlaceDetail", false);
        Set(control, "displayObject", detail);
        Set(control, "displayImage", Child(detail, "Image").AddComponent<RawImage>());
        Set(control, "displayNumText", Text(detail, "Number", ""));
        Set(control, "displayHeaderText", Text(detail, "Header", ""));
        Set(control, "displayText", Text(detail, "Description", ""));
        Click(Button(detail, "CloseButton", "Close", null), control, nameof(control.CloseDiplayImage));
        return control;
    }

    // The briefing's map, or in tour mode its tour variant; the 3D rooms tilt the screen with the drone camera, and lock it for all.
    public static void Briefing(GameObject canvas)
    {
        GameObject holder = canvas.transform.Find("Map").gameObject;
        var tour = holder.AddComponent<MapTourisimEnable>();
        tour.mapNormal = Map(holder, "MapNormal").gameObject;
        tour.mapTourisim = Map(holder, "MapTour", false).gameObject;
        if (SceneManager.ActiveSceneName != "mission2d")
        {
            var screen = Add<ScreenRotation>(canvas, ("screenTrans", canvas.transform), ("mapTrans", holder.transform), ("mapCanvas", holder.transform),
                ("headerObject", canvas.transform.Find("Header").gameObject));
            Button(canvas, "LockButton", "Lock", screen.ScreenLockClicked);
        }
    }

    // The flat pilot screen: a map that its button doubles in size, here only; it shows the earlier flight path.
    public static void PilotScreen(GameObject screen)
    {
        MapControl map = Map(screen, "Map");
        Set(map, "showPreviousFlightpath", true);
        Button button = Button(map.gameObject, "MaximizeButton", "Maximize", null);
        var size = Add<CockpitMap>(map.gameObject, ("buttonImage", button.GetComponent<Image>()));
        Click(button, size, nameof(size.OnMapMaximize));
        map.GetComponent<RectTransform>().sizeDelta = new Vector2(444, 250);
    }

    // The cockpit model: a map that its button or the gamepad enlarges for everyone in the room.
    public static void CockpitModel(GameObject cockpit)
    {
        MapControl map = Map(cockpit, "Map");
        map.transform.localScale = new Vector3(0.293f, 0.293f, 0.293f);
        GameObject button = Button(map.gameObject, "MaximizeButton", "Maximize", null).gameObject;
        Add<MapSizeController>(button, ("mapTransform", map.transform), ("buttonImage", button.GetComponent<Image>()));
        button.transform.localScale = new Vector3(3, 3, 3);
    }

    // A button's listener as a scene file holds it: it stays with a prefab's copy and calls the copy's component.
    static void Click(Button button, Component target, string method) => Add<SceneClick>(button.gameObject, ("target", target), ("method", method));

    // The address of a clicked point, shown for a while where it was clicked.
    public static void Cockpit()
    {
        GameObject address = Root("LocationAddress");
        GameObject label = Child(address, "AddressLabel", false);
        Add<LocationAddress>(address, ("addressLabel", Add<AddressLabel>(label, ("addressText", label.AddComponent<TextMeshProUGUI>()))));
    }
}

public sealed class SceneClick : MonoBehaviour
{
    public Component target;
    public string method;

    void Awake() => GetComponent<Button>().onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method));
}
