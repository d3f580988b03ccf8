// The control room of a sector session: the sector's drones (the "sectorPanel" reply, then "droneconnect") as list rows with
// their statuses, markers on the 2D map with their mission lines, and markers in the AR view; the sector's cameras on the
// map; the selected drone or camera. Positions are projected around the sector centre.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Drones is keyed by room id. Each DroneInfo owns its list row, 2D marker, mission line and
/// optional AR marker, all created on the first connect of that room and updated in place
/// afterwards.
/// </summary>
public class ControlRoomManager : MonoBehaviour
{
    public static ControlRoomManager instance;

    /// <summary>
    /// These sector values and the camera list are static and are read in Start and MapPosition, so
    /// they must hold the current sector before this component starts.
    /// </summary>
    public static string sectorName;
    public static double centerLon;
    public static double centerLat;
    public static double topleftLon;
    public static double topleftLat;
    public static double bottomrightLon;
    public static double bottomrightLat;
    public static int zoomLevel;
    public static JSONObject CameraListInfo;

    /// <summary>
    /// -1 means no drone is selected; Awake resets it because the static field outlives the scene.
    /// </summary>
    public static int selectedDrone = -1;
    /// <summary>
    /// The events start with empty delegates, so raising them with no subscribers does not throw.
    /// </summary>
    public static event Action<CameraInfo> OnCameraItemSelected = delegate { };
    public static event Action<DroneInfo> OnDroneItemSelected = delegate { };
    public static event Action OnSelectedMissionUpdate = delegate { };

    public Dictionary<int, DroneInfo> Drones = new Dictionary<int, DroneInfo>();
    public ControlListItem listItemPrefab;
    public Transform listParent;
    public RectTransform map;
    public DroneMarker droneMarkerPrefab;
    public MapLine missionLinePrefab;
    public CameraMarker cameraMarkerPrefab;

    void Awake()
    {
        instance = this;
        selectedDrone = -1;
    }

    void Start()
    {
        // Each subscription here is undone in OnDestroy; updateMapPosition is removed only while
        // the Smartfox manager still exists.
        SmartfoxPublicMessages.OnDroneConnect += OnDroneConnect;
        SmartfoxPublicMessages.OnMultiDronestatus += OnDroneStatus;
        SmartfoxPublicMessages.OnMultiMissionstatus += OnMissionStatus;
        SmartfoxPublicMessages.OnMultiAutopilot += OnAutopilot;
        SmartfoxManager.instance.updateMapPosition += OnDronePosition;
        SmartfoxManager.screenAngle += OnDroneAngle;
        // Drones already listed in the sector reply go through the same path as a live
        // droneconnect message.
        ISFSArray sector = SmartfoxManager.sectorSFSO?.GetSFSArray("drones");
        for (int i = 0; sector != null && i < sector.Size(); i++)
            OnDroneConnect(sector.GetSFSObject(i));
        // Camera markers are numbered from 1 in list order; unparsable degrees, type or
        // coordinates become 0.
        for (int i = 0; CameraListInfo != null && i < CameraListInfo.Count; i++)
        {
            JSONObject data = CameraListInfo[i];
            CameraMarker marker = Instantiate(cameraMarkerPrefab, map);
            marker.markerName.text = data["camera_name"].str;
            marker.markerSN.text = (i + 1).ToString();
            int.TryParse(data["camera_degrees"].str, out int angle);
            int.TryParse(data["camera_type"].str, out int type);
            marker.InitMarker(angle, type);
            double.TryParse(data["camera_lng"].str, out double lon);
            double.TryParse(data["camera_lat"].str, out double lat);
            ((RectTransform)marker.transform).anchoredPosition = MapPosition(lon, lat);
            // The index is copied so each click listener selects its own camera rather than the
            // loop's final value.
            int index = i;
            marker.button.onClick.AddListener(() => SelectCamera(index));
        }
        // Missions load once here and again on each mission status change.
        StartCoroutine(LoadMissions());
    }

    void OnDestroy()
    {
        SmartfoxPublicMessages.OnDroneConnect -= OnDroneConnect;
        SmartfoxPublicMessages.OnMultiDronestatus -= OnDroneStatus;
        SmartfoxPublicMessages.OnMultiMissionstatus -= OnMissionStatus;
        SmartfoxPublicMessages.OnMultiAutopilot -= OnAutopilot;
        if (SmartfoxManager.instance != null)
            SmartfoxManager.instance.updateMapPosition -= OnDronePosition;
        SmartfoxManager.screenAngle -= OnDroneAngle;
    }

    // A point of the sector on the 2D map: the centre in the middle, the corners at the map's edges.
    Vector2 MapPosition(double lon, double lat)
    {
        // Offsets from the centre are divided by the corner span and scaled by the map size.
        // Example: a span of 0.02°, map width 800 and a point 0.005° east of centre give 0.25 ×
        // 800 = 200.
        return new Vector2((float)((lon - centerLon) / (bottomrightLon - topleftLon)) * map.rect.width,
            (float)((lat - centerLat) / (topleftLat - bottomrightLat)) * map.rect.height);
    }

    void OnDroneConnect(ISFSObject data)
    {
        // A room already known keeps its SN, row and markers; only its texts and first status
        // light are refreshed.
        int roomId = data.GetInt("roomId");
        if (!Drones.TryGetValue(roomId, out DroneInfo drone))
        {
            // SN is the count plus one, so drones are numbered 1, 2, 3 in order of first connect;
            // isGimbal 1 marks a gimbal.
            drone = new DroneInfo { roomID = roomId, SN = Drones.Count + 1, type = data.GetInt("isGimbal") == 1 ? ItemType.GIMBAL : ItemType.DRONE };
            drone.item = Instantiate(listItemPrefab, listParent);
            drone.item.roomId = roomId;
            drone.item.sn = drone.SN;
            drone.item.type = drone.type;
            drone.item.GetComponent<Button>().onClick.AddListener(() => SelectDrone(roomId));
            drone.marker = Instantiate(droneMarkerPrefab, map);
            drone.marker.markerSN.text = drone.SN.ToString();
            drone.marker.button.onClick.AddListener(() => SelectDrone(roomId));
            drone.missionLine = Instantiate(missionLinePrefab, map);
            // The AR marker is optional, so later updates check marker3D for null.
            if (ARSystem.instance != null)
                drone.marker3D = ARSystem.instance.AddDroneMareker3D();
            Drones.Add(roomId, drone);
        }
        drone.roomName = data.GetUtfString("roomName");
        drone.streamurl = data.GetUtfString("streamurl");
        drone.leftcode = data.GetInt("lcode");
        drone.observerCode = data.GetInt("ocode");
        drone.uid = data.GetInt("uId");
        drone.status = data.GetInt("s");
        drone.item.snText.text = drone.SN.ToString();
        drone.item.id.text = roomId.ToString();
        drone.item.itemName.text = drone.roomName;
        // status1 shows the connect message's "s"; status2 to status4 follow the drone, mission
        // and autopilot status messages.
        SetStatus(drone.item.status1, drone.status);
        drone.marker.markerName.text = drone.roomName;
        if (drone.marker3D != null)
            drone.marker3D.droneNameText.text = drone.roomName;
    }

    // A status light of the drone's row: green while the status is 1.
    static void SetStatus(Image light, int status)
    {
        // Any status other than 1, including 0 or a negative value, shows red.
        light.color = status == 1 ? Color.green : Color.red;
    }

    void OnDroneStatus(int status, int roomId)
    {
        // Status for a room that has not connected yet is ignored.
        if (Drones.TryGetValue(roomId, out DroneInfo drone))
        {
            drone.status = status;
            SetStatus(drone.item.status2, status);
        }
    }

    // A drone's mission changed: its status, and the sector's missions again.
    void OnMissionStatus(int status, int roomId)
    {
        if (Drones.TryGetValue(roomId, out DroneInfo drone))
        {
            SetStatus(drone.item.status3, status);
            // Each mission status change refetches every mission of the sector, not just this
            // drone's.
            StartCoroutine(LoadMissions());
        }
    }

    void OnAutopilot(int status, int roomId)
    {
        if (Drones.TryGetValue(roomId, out DroneInfo drone))
            SetStatus(drone.item.status4, status);
    }

    // The sector's active missions, one per drone room: {success, info:[{roomId, markers:[{latitude, longitude, ...}]}]}.
    IEnumerator LoadMissions()
    {
        using (UnityWebRequest www = UnityWebRequest.Get(DroneSettings.GetUrl("ActiveMissions", DroneSettings.roomID.ToString())))
        {
            yield return www.SendWebRequest();
            // After a failed request or a success value other than 1, no mission changes and
            // OnSelectedMissionUpdate is not raised.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log("active missions " + www.error);
                yield break;
            }
            JSONObject result = new JSONObject(www.downloadHandler.text);
            if ((int)result["success"].n != 1)
                yield break;
            for (int i = 0; i < result["info"].Count; i++)
            {
                JSONObject mission = result["info"][i];
                // Missions for rooms not in Drones are skipped; an unparsable roomId becomes 0.
                int.TryParse(mission["roomId"].str, out int roomId);
                if (!Drones.TryGetValue(roomId, out DroneInfo drone))
                    continue;
                drone.missionData = mission;
                drone.missionLoaded = true;
                // The line's points are replaced rather than appended, so a reload draws only the
                // current markers, and SetVerticesDirty afterwards asks for a redraw.
                drone.missionLine.points = new List<Vector2>();
                for (int j = 0; j < mission["markers"].Count; j++)
                {
                    double.TryParse(mission["markers"][j]["longitude"].str, out double lon);
                    double.TryParse(mission["markers"][j]["latitude"].str, out double lat);
                    drone.missionLine.points.Add(MapPosition(lon, lat));
                }
                drone.missionLine.SetVerticesDirty();
            }
            // Raised once after all missions are applied, so listeners see every drone's new
            // mission.
            OnSelectedMissionUpdate();
        }
    }

    void OnDronePosition(double lon, double lat, double alt, int roomId)
    {
        // Only known drones move; the altitude is kept as a float on the drone.
        if (Drones.TryGetValue(roomId, out DroneInfo drone))
        {
            drone.droneAltitude = (float)alt;
            ((RectTransform)drone.marker.transform).anchoredPosition = MapPosition(lon, lat);
            if (drone.marker3D != null)
                drone.marker3D.SetTargetPosition(lat, lon, alt);
        }
    }

    void OnDroneAngle(float tilt, float pan, float roll, int roomId)
    {
        if (Drones.TryGetValue(roomId, out DroneInfo drone))
        {
            // Only pan is used: it is stored as the drone's angle and turns both markers, while
            // tilt and roll are dropped.
            drone.angle = pan;
            drone.marker.SetHeading(pan);
            if (drone.marker3D != null)
                drone.marker3D.SetTargetRotation(pan);
        }
    }

    public void SelectDrone(int roomId)
    {
        if (!Drones.TryGetValue(roomId, out DroneInfo drone))
            return;
        // Every row's highlight is reset so that exactly one row shows as selected.
        selectedDrone = roomId;
        foreach (DroneInfo other in Drones.Values)
            other.item.SetSelected(other == drone);
        // Both events fire on every selection, even a repeat of the current one.
        OnDroneItemSelected(drone);
        OnSelectedMissionUpdate();
    }

    public void SelectCamera(int index)
    {
        // A missing list or an out-of-range index is ignored; the event carries the camera's raw
        // JSON entry.
        if (CameraListInfo == null || index < 0 || index >= CameraListInfo.Count)
            return;
        OnCameraItemSelected(new CameraInfo { data = CameraListInfo[index] });
    }
}
