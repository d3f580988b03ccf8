/*
 * Tracks a remote drone's latest geographic fix as targets in two local frames, plus the previous
 * targets to interpolate from. Longitude and latitude become offsets from the map centre, scaled
 * by arXFactor and arYFactor for the scene and by mapXFactor and mapYFactor for the map. Altitude
 * is multiplied by 3.28084, the metres-to-feet factor. Each UpdateData call moves the current
 * targets into StartPos and StartMapPos, computes new targets, resets lerpTime to 0 and records
 * Time.time.
 */
using UnityEngine;
using Mapbox.Unity.Map;

[System.Serializable]
public class RemoteDroneData
{
    public string name;
    public double Targetlon;
    public double Targetlat;
    public VirtualDroneControl virtualDrone;

    public Vector3 TargetPos = Vector3.zero;
    public Vector3 StartPos = Vector3.zero;

    public Vector2 TargetMapPos = Vector2.zero;
    /// <summary>
    /// Assigned only from the Vector2 TargetMapPos, so its z is always 0.
    /// </summary>
    public Vector3 StartMapPos = Vector3.zero;

    public float TargetAlt;
    public Quaternion TargetRot = Quaternion.identity;
    public int sequence;
    public bool isRaceCompleted;
    public float ditanceToNextRing;
    public int pos = 1;
    public float TargetRotAngle;
    public int id = -1;

    public float lerpTime;
    public float timeStamp;

    public RemoteDroneData(string nn, float lon, float lat, float alt, float rot)
    {
        name = nn;
        // For example, an alt of 10 becomes a TargetAlt of 32.8084, which is also used as the y of
        // TargetPos.
        TargetAlt = alt * 3.28084f;
        if (DroneSettings.mapData != null)
        {
            // The centre minus the fix is used, so a point east of centre gets a negative x:
            // centre 10.0, lon 10.001 and arXFactor 1000 give x = -1. Without mapData, the
            // positions keep their zero defaults.
            TargetPos.x = (float)(( DroneSettings.mapData.centerLongitude - lon) * DroneSettings.mapData.arXFactor);
            TargetPos.z = (float)((DroneSettings.mapData.centerLatitude - lat) * DroneSettings.mapData.arYFactor);
            TargetPos.y = TargetAlt;
            StartPos = TargetPos;

             TargetMapPos.x = (float)(( DroneSettings.mapData.centerLongitude - lon) * DroneSettings.mapData.mapXFactor);
            TargetMapPos.y = (float)((DroneSettings.mapData.centerLatitude - lat) * DroneSettings.mapData.mapYFactor);
            StartMapPos = TargetMapPos;
        }
        timeStamp = Time.time;
        // Only the heading is kept, as a rotation about the vertical axis.
        TargetRot = Quaternion.Euler(0, rot, 0);
    }


    public void UpdateData(double lon, double lat, float alt, float rot, int seq)
    {
        // Previous targets become the interpolation start before new ones are computed; if mapData
        // is null, the targets are unchanged, so start and target end up equal.
        StartPos = TargetPos;
        StartMapPos = TargetMapPos;
        Targetlon = lon;
        Targetlat = lat;
        TargetAlt = alt * 3.28084f;
        TargetRotAngle = rot;
        if (DroneSettings.mapData != null)
        {
            TargetPos.x = (float)(( DroneSettings.mapData.centerLongitude - lon) * DroneSettings.mapData.arXFactor);
            TargetPos.z = (float)((DroneSettings.mapData.centerLatitude - lat) * DroneSettings.mapData.arYFactor);
            TargetPos.y = TargetAlt;

            TargetMapPos.x = (float)(( DroneSettings.mapData.centerLongitude - lon) * DroneSettings.mapData.mapXFactor);
            TargetMapPos.y = (float)((DroneSettings.mapData.centerLatitude - lat) * DroneSettings.mapData.mapYFactor);
        }
        TargetRot = Quaternion.Euler(0, rot, 0);
        lerpTime = 0;
        timeStamp = Time.time;
        sequence = seq;
    }
}
