// AR markers: the marker layer of the cockpit's maps (sharing the map's detail panel), the pilot screen's "markers" panel (the bottom
// centre panel with the auto-mission and markers tabs, the paged marker list and its fly button), the cockpit's AR view (3D markers,
// clicks on the video, AR light, AR support check, a spinning AR object), and the drone, its AR camera and the ground that video clicks
// cast through.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class MarkerScene
{
    // The prefabs that the persistent screens instantiate are assets: built once, kept for the whole run under an inactive root.
    static GameObject assets, mapItem, bottomPanel;

    static GameObject Asset(string name)
    {
        if (!assets)
        {
            assets = Root("MarkerAssets", false);
            Object.DontDestroyOnLoad(assets);
        }
        return Child(assets, name);
    }

    // Clicks on the video cast from the drone through the AR camera that renders over it, onto the ground of AR space: a wide box on
    // layer 9, its top at 0.
    public static void Managers(GameObject root)
    {
        var state = root.transform.Find("GameStateManager").GetComponent<GameStateManager>();
        state.virtualCamera = root.transform.Find("CockpitLoader").GetComponent<CockpitLoader>().virtualCamera;
        // The cockpit's drone in AR space, which follows the room's telemetry; the AR camera rides on it.
        state.mainDrone = Child(state.virtualObject, "MainDrone").AddComponent<DroneTransform>().transform;
        state.virtualCamera.transform.SetParent(state.mainDrone, false);
        state.arObjectManager.arParent = Child(state.arObjectManager.gameObject, "arParent").transform;
        // The ground that clicks on the video hit is there while the cockpit's virtual objects are.
        GameObject ground = Child(state.virtualObject, "Ground");
        ground.layer = 9;
        ground.transform.localPosition = new Vector3(0, -0.5f, 0);
        ground.transform.localScale = new Vector3(1e6f, 1, 1e6f);
        ground.AddComponent<BoxCollider>();
    }

    // The holder's map gets the marker layer; a fixed image marker opens the map's place detail.
    public static void Map(GameObject holder)
    {
        if (!mapItem)
        {
            mapItem = Asset("MarkerMapItem");
            mapItem.AddComponent<RectTransform>();
            mapItem.AddComponent<Image>();
            mapItem.AddComponent<Button>();
            Add<ARMarkerMapItem>(mapItem, ("numberText", Text(mapItem, "Number", "")));
        }
        Transform map = holder.transform.Find("Map"), detail = map.Find("PlaceDetail");
        RectTransform reference = Child(map.gameObject, "ReferencePoint").AddComponent<RectTransform>();
        reference.gameObject.AddComponent<Image>();
        Add<ARMarkerMap>(map.gameObject, ("ARMakerMapItemLPrefab", mapItem), ("referencePoint", reference),
            ("objectsParent", Child(map.gameObject, "Markers").AddComponent<RectTransform>()), ("displayObject", detail.gameObject),
            ("displayImage", detail.Find("Image").GetComponent<RawImage>()), ("displayText", detail.Find("Description").GetComponent<Text>()),
            ("displayNumText", detail.Find("Number").GetComponent<Text>()), ("displayHeaderText", detail.Find("Header").GetComponent<Text>()));
    }

    // The screen's map layer, and the panel that the config's "markers" entry puts under the screen's global root.
    public static void PilotScreen(GameObject screen, CockpitObjectLoader panels)
    {
        Map(screen);
        Set(panels, "autoFlightPrefab", bottomPanel = bottomPanel ? bottomPanel : BottomPanel());
    }

    // Two tabs, each showing its page: the auto mission (shown first) and the markers, with the list, its pages and the fly button.
    static GameObject BottomPanel()
    {
        GameObject panel = Asset("BottomCenterPanel");
        GameObject tabs = Child(panel, "Tabs"), missionPage = Child(panel, "AutoMissionPage"), markers = Child(panel, "MarkersPage", false);
        tabs.AddComponent<TabControl>();
        GameObject missionTab = Button(tabs, "AutoMissionTab", "Auto mission", null).gameObject;
        Set(missionTab.AddComponent<Tab>(), "page", missionPage);
        Set(Button(tabs, "MarkersTab", "Markers", null).gameObject.AddComponent<Tab>(), "page", markers);
        Add<BottomCenterPanel>(panel, ("autoMissionTab", missionTab), ("autoMissionPage", missionPage), ("markersPage", markers));
        Button(Child(markers, "AutoFly"), "FlyButton", "Fly", null);
        Add<ARMakerListMenu>(markers, ("placeListParent", Child(markers, "PlaceList").AddComponent<RectTransform>()),
            ("ARMakerMenuItemLPrefab", MenuItem("MarkerItem")), ("ARMakerMenuItemGroundPrefab", MenuItem("FixedItem")), ("AdminItemPrefab", MenuItem("AdminItem")),
            ("NextButton", Button(markers, "NextButton", ">", null).gameObject), ("PrevButton", Button(markers, "PrevButton", "<", null).gameObject),
            ("pageText", Text(markers, "PageText", "")));
        return panel;
    }

    // A list row: a button with the marker's number and name.
    static GameObject MenuItem(string name)
    {
        GameObject item = Asset(name);
        Image image = item.AddComponent<Image>();
        item.AddComponent<Button>();
        GameObject label = Child(item, "Label");
        Add<ARMarkerMenuItem>(item, ("placeNo", Text(label, "Number", "")), ("placeName", Text(label, "Name", "")), ("buttonImage", image));
        return item;
    }

    // The AR view of the cockpit.
    public static void Cockpit()
    {
        GameObject view = Root("ARView");
        view.AddComponent<PlaceARObject>();
        Add<ARMakerList3DObjects>(view, ("arMakerPrefab", Marker3D("ARMarker")), ("arMakerGround", Marker3D("ARMarkerGround")),
            ("arMakerAdmin", Marker3D("ARMarkerAdmin")), ("arMakerImage", Marker3D("ARMarkerImage")));
        Child(view, "ARLight").AddComponent<Light>().gameObject.AddComponent<ARLight>();
        view.AddComponent<ARFoundationLoader>();
        Child(view, "ARAirObject").AddComponent<ARAirObject>();
    }

    // A 3D marker: its title, body, picture and the ring shown while selected.
    static GameObject Marker3D(string name)
    {
        GameObject marker = Prefab(name);
        Add<ARMarker3DItem>(marker, ("descriptionText", new TMP_Text[] { Child(marker, "Title").AddComponent<TextMeshProUGUI>() }),
            ("objectRender", Child(marker, "Body").AddComponent<MeshRenderer>()), ("imageRenderer", Child(marker, "Image").AddComponent<MeshRenderer>()),
            ("selectObject", Child(marker, "Selected", false)));
        return marker;
    }
}
