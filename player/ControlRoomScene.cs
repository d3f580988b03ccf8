// The control room of a sector session: beside the drone list, the sector's 2D map with the drone and camera markers and the
// mission lines; the AR view, which follows the selected drone or stands at a selected camera, with the selected drone's mission
// markers and every drone's 3D marker.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class ControlRoomScene
{
    static GameObject Rect(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<RectTransform>();
        return go;
    }

    static TMP_Text Tmp(GameObject parent, string name) => Child(parent, name).AddComponent<TextMeshProUGUI>();

    public static void Build(GameObject canvas)
    {
        var manager = canvas.GetComponent<ControlRoomManager>();
        GameObject map = Rect(canvas, "Map");
        manager.map = (RectTransform)map.transform;
        manager.map.sizeDelta = new Vector2((float)MapData.mapImageWidth, (float)MapData.mapImageHeight);

        GameObject drone = Rect(Prefab("DroneMarkers"), "DroneMarker");
        manager.droneMarkerPrefab = Add<DroneMarker>(drone, ("markerName", Tmp(drone, "Name")), ("markerSN", Tmp(drone, "SN")),
            ("iconTrans", Child(drone, "Icon").AddComponent<Image>().transform), ("button", drone.AddComponent<Button>()));
        manager.missionLinePrefab = Rect(Prefab("MissionLines"), "MissionLine").AddComponent<MapLine>();
        GameObject camera = Rect(Prefab("CameraMarkers"), "CameraMarker");
        Image icon = Child(camera, "Icon").AddComponent<Image>();
        manager.cameraMarkerPrefab = Add<CameraMarker>(camera, ("markerName", Tmp(camera, "Name")), ("markerSN", Tmp(camera, "SN")), ("iconTrans", icon.transform),
            ("button", camera.AddComponent<Button>()), ("iconImage", icon), ("icon2d", new Sprite { name = "camera2d" }), ("icon360", new Sprite { name = "camera360" }));

        GameObject world = Root("ARSystem");
        GameObject view = Child(world, "ARDrone");
        view.AddComponent<ARDrone>();
        GameObject droneCamera = Child(view, "DroneCamera");
        droneCamera.AddComponent<Camera>();
        GameObject item = Prefab("ARMarker3D");
        Add<ARMarker3DItem>(item, ("descriptionText", new[] { Tmp(item, "Title") }), ("selectObject", Child(item, "Selected", false)));
        GameObject list = Prefab("ARObjects3DList");
        Add<ARObjects3DList>(list, ("arMakerPrefab", item));
        GameObject marker = Prefab("DroneMarker3D");
        GameObject billboard = Child(marker, "Billboard");
        Add<DroneMarker3D>(marker, ("droneNameText", Tmp(billboard, "Name")), ("dronePosText", Tmp(billboard, "Position")), ("billboardTrans", billboard.transform));
        Add<ARSystem>(world, ("ARObjects3DListPrefab", list), ("droneMaker3Dprefab", marker), ("markersParentTrans", Child(world, "DroneMarkers").transform),
            ("droneCameraTranform", droneCamera.transform));
    }
}
