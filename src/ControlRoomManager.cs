using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class ControlRoomManager : MonoBehaviour
{
    public static ControlRoomManager instance;

    public static string sectorName;
    public static double centerLon;
    public static double centerLat;
    public static double topleftLon;
    public static double topleftLat;
    public static double bottomrightLon;
    public static double bottomrightLat;
    public static int zoomLevel;
    public static JSONObject CameraListInfo;

    public static int selectedDrone = -1;
    public static event Action<CameraInfo> OnCameraItemSelected = delegate { };
    public static event Action<DroneInfo> OnDroneItemSelected = delegate { };
    public static event Action OnSelectedMissionUpdate = delegate { };

    public Dictionary<int, DroneInfo> Drones = new Dictionary<int, DroneInfo>();
    public ControlListItem listItemPrefab;
    public Transform listParent;

    void Awake()
    {
        instance = this;
        selectedDrone = -1;
    }

    void Start()
    {
        SmartfoxPublicMessages.OnDroneConnect += OnDroneConnect;
        SmartfoxPublicMessages.OnMultiDronestatus += OnDroneStatus;
        SmartfoxManager.instance.updateMapPosition += OnDronePosition;
        SmartfoxManager.screenAngle += OnDroneAngle;
    }

    void OnDestroy()
    {
        SmartfoxPublicMessages.OnDroneConnect -= OnDroneConnect;
        SmartfoxPublicMessages.OnMultiDronestatus -= OnDroneStatus;
        if (SmartfoxManager.instance != null)
            SmartfoxManager.instance.updateMapPosition -= OnDronePosition;
        SmartfoxManager.screenAngle -= OnDroneAngle;
    }

    void OnDroneConnect(ISFSObject data)
    {
        int roomId = data.GetInt("roomId");
        if (!Drones.TryGetValue(roomId, out DroneInfo drone))
        {
            drone = new DroneInfo { roomID = roomId, SN = Drones.Count + 1, type = ItemType.DRONE };
            drone.item = Instantiate(listItemPrefab, listParent);
            drone.item.roomId = roomId;
            drone.item.sn = drone.SN;
            drone.item.type = drone.type;
            drone.item.GetComponent<Button>().onClick.AddListener(() => SelectDrone(roomId));
            if (ARSystem.instance != null)
                drone.marker3D = ARSystem.instance.AddDroneMareker3D();
            Drones.Add(roomId, drone);
        }
        drone.roomName = data.GetUtfString("roomName");
        drone.streamurl = data.GetUtfString("streamurl");
        drone.leftcode = data.GetInt("lcode");
        drone.observerCode = data.GetInt("ocode");
        drone.uid = data.GetInt("uId");
        drone.s = data.GetInt("s");
        drone.item.snText.text = drone.SN.ToString();
        drone.item.id.text = roomId.ToString();
        drone.item.itemName.text = drone.roomName;
        if (drone.marker3D != null)
            drone.marker3D.droneNameText.text = drone.roomName;
    }

    void OnDroneStatus(int status, int roomId)
    {
        if (Drones.TryGetValue(roomId, out DroneInfo drone))
            drone.s = status;
    }

    void OnDronePosition(double lon, double lat, double alt, int roomId)
    {
        if (Drones.TryGetValue(roomId, out DroneInfo drone))
        {
            drone.droneAltitude = (float)alt;
            if (drone.marker3D != null)
                drone.marker3D.SetTargetPosition(lat, lon, alt);
        }
    }

    void OnDroneAngle(float tilt, float pan, float roll, int roomId)
    {
        if (Drones.TryGetValue(roomId, out DroneInfo drone))
        {
            drone.angle = pan;
            if (drone.marker3D != null)
                drone.marker3D.SetTargetRotation(pan);
        }
    }

    public void SelectDrone(int roomId)
    {
        if (!Drones.TryGetValue(roomId, out DroneInfo drone))
            return;
        selectedDrone = roomId;
        foreach (DroneInfo other in Drones.Values)
            other.item.SetSelected(other == drone);
        OnDroneItemSelected(drone);
        OnSelectedMissionUpdate();
    }

    public void SelectCamera(int index)
    {
        if (CameraListInfo == null || index < 0 || index >= CameraListInfo.Count)
            return;
        OnCameraItemSelected(new CameraInfo { data = CameraListInfo[index] });
    }
}
