/*
 * Plain data for one drone: identity and room codes, telemetry, mission state, and links to its
 * list row, map markers and mission line, with no behaviour of its own.
 */
using UnityEngine;

public class DroneInfo 
{
    public int SN;
    public int roomID;
    public string roomName;
    public string streamurl;
    public int leftcode;
    public int observerCode;
    public int uid;
    public float droneAltitude;
    public ItemType type;
    public int status;
    public bool missionLoaded;
    public int currentMission;

    public int batteryLevel;
    public float speed;
    public int wifiSingal;
    public float angle;
    public ControlListItem item;
    public DroneMarker marker;
    public MapLine missionLine;
    public JSONObject missionData;
    public DroneMarker3D marker3D;
}
