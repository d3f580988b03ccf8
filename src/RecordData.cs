/*
 * Records drone telemetry into a DroneData and writes it as JSON when C is pressed. In Start,
 * RecordData subscribes to SmartfoxManager's map-position and screen-angle events for both the
 * main and follower streams. Each handler appends one sample stamped with Time.time and the local
 * clock as text, and PlayData later replays the four lists by those times.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// Holds four sample lists, each in arrival order, plus a take-off time set by OnTakeOff.
/// </summary>
[System.Serializable]
public class DroneData : ScriptableObject
{
    public List<DroneVector> dronePositions = new List<DroneVector>();
    public List<DroneVector> droneRotations = new List<DroneVector>();
    public List<DroneVector> dronePositionsfr = new List<DroneVector>();
    public List<DroneVector> droneRotationsfr = new List<DroneVector>();

    public float takeOffTime;
}
public class RecordData : MonoBehaviour
{
    public DroneData data;
    void Start()
    {
        if (SmartfoxManager.instance != null)
        {
            SmartfoxManager.screenAngle += UpdateScreenAngle;
            SmartfoxManager.instance.updateMapPosition += UpdatePos;
            SmartfoxManager.screenAngleFollower += UpdateScreenAngleFR;
            SmartfoxManager.instance.updateMapPositionFollower += UpdatePosFR;
        }
        // Each Start begins an empty recording.
        data = new DroneData();
    }

    void OnDestroy()
    {
        if (SmartfoxManager.instance != null)
        {
            SmartfoxManager.screenAngle -= UpdateScreenAngle;
            SmartfoxManager.instance.updateMapPosition -= UpdatePos;
            SmartfoxManager.screenAngleFollower -= UpdateScreenAngleFR;
            SmartfoxManager.instance.updateMapPositionFollower -= UpdatePosFR;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing C overwrites data.json in the persistent data path with everything recorded so
        // far; recording continues afterwards.
        if (Input.GetKeyDown(KeyCode.C))
        {
            string json = JsonUtility.ToJson(data);
            string path = Application.persistentDataPath + "/data.json";
            Debug.Log("AssetPath:" + path);
            File.WriteAllText(path, json);
        }

    }

    public void OnTakeOff()
    {
        data.takeOffTime = Time.time;
    }
    public void UpdatePos(double lon, double lat, double alt, int roomId)
    {
        DroneVector v;
        // Position samples store longitude, latitude and altitude in x, y and z, narrowed to
        // float; roomId is not kept.
        v.pos = new Vector3((float)lon, (float)lat, (float)alt);
        v.time = Time.time;
        v.dateTime = System.DateTime.Now.ToString();
        data.dronePositions.Add(v);
    }
    public void UpdateScreenAngle(float tilt, float pan, float roll, int roomId)
    {
        DroneVector v;
        // Angle samples store tilt, pan and roll in x, y and z; roomId is not kept.
        v.pos = new Vector3(tilt, pan, roll);
        v.time = Time.time;
        v.dateTime = System.DateTime.Now.ToString();
        data.droneRotations.Add(v);
    }
    public void UpdatePosFR(double lon, double lat, double alt, int roomId)
    {
        DroneVector v;
        v.pos = new Vector3((float)lon, (float)lat, (float)alt);
        v.time = Time.time;
        v.dateTime = System.DateTime.Now.ToString();
        data.dronePositionsfr.Add(v);

    }
    public void UpdateScreenAngleFR(float tilt, float pan, float roll, int roomId)
    {
        DroneVector v;
        v.pos = new Vector3(tilt, pan, roll);
        v.time = Time.time;
        v.dateTime = System.DateTime.Now.ToString();
        data.droneRotationsfr.Add(v);
    }
}
