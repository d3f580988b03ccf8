/*
 * Eases this object toward the drone's telemetry. SmartfoxManager events, kept only for the
 * current room, set a target position and rotation, and Update moves the transform toward them
 * each frame. Positions are latitude and longitude offsets from the map centre, scaled into local
 * units, and OnTakeOff snaps straight to the targets. OnDestroy removes the same three handlers
 * that Start adds.
 */
using UnityEngine;

public class DroneTransform : MonoBehaviour
{
    public bool rotationSimpleSlerp;
    public float smoothing = 5f;

    protected Vector3 targetPosition;
    protected Quaternion targetRotation = Quaternion.identity;

    // The cockpit's drone follows this room's telemetry; ARDrone's own Start follows the selected drone instead.
    void Start()
    {
        SmartfoxManager.screenAngle += FollowAngle;
        SmartfoxManager.instance.updateMapPosition += FollowPosition;
        SmartfoxManager.instance.onTakeOff += OnTakeOff;
    }

    void OnDestroy()
    {
        SmartfoxManager.screenAngle -= FollowAngle;
        SmartfoxManager.instance.updateMapPosition -= FollowPosition;
        SmartfoxManager.instance.onTakeOff -= OnTakeOff;
    }

    void FollowPosition(double longitude, double latitude, double altitude, int roomId)
    {
        // Telemetry for other rooms is dropped.
        if (roomId == DroneSettings.roomID)
            UpdateHaverSine(longitude, latitude, altitude, roomId);
    }

    void FollowAngle(float tilt, float pan, float roll, int roomId)
    {
        if (roomId == DroneSettings.roomID)
            UpdateScreenAngle(tilt, pan, roll, roomId);
    }

    protected virtual void Update()
    {
        // With smoothing 5 at 60 fps, t is about 0.083, so each frame closes about 8% of the
        // remaining gap. Clamping keeps a long frame from overshooting the target.
        float t = Mathf.Clamp01(Time.deltaTime * smoothing);
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, t);
        // Without simple slerp, the rotation jumps to the target at once.
        if (rotationSimpleSlerp)
            transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, t);
        else
            transform.localRotation = targetRotation;
    }

    public void UpdateHaverSine(double longitude, double latitude, double altitude, int roomId)
    {
        MapData map = DroneSettings.mapData;
        // A degree of longitude shrinks by cos(latitude), an equirectangular approximation around
        // the map centre.
        float cos = Mathf.Cos((float)map.centerLatitude * Mathf.Deg2Rad);
        // Example: 0.001 degrees east of a centre at latitude 60 (cos 0.5) gives x = 0.0005 *
        // 364173 ≈ 182. Altitude becomes y unscaled.
        float x = (float)((longitude - map.centerLongitude) * cos) * 364173f;
        float z = (float)(latitude - map.centerLatitude) * 364173f;
        targetPosition = new Vector3(x, (float)altitude, z);
    }

    public void UpdateScreenAngle(float tilt, float pan, float roll, int roomId)
    {
        // Tilt is negated because a positive Unity x-rotation turns the forward axis downward, so
        // a positive tilt here pitches up.
        targetRotation = Quaternion.Euler(-tilt, pan, roll);
    }

    public void OnTakeOff()
    {
        // Snapping at takeoff stops the drone gliding from its old place to the first telemetry
        // position.
        transform.localPosition = targetPosition;
        transform.localRotation = targetRotation;
    }
}
