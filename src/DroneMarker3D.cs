/*
 * Moves a drone marker toward targets set from telemetry and keeps its label facing the drone
 * camera at a steady on-screen size. SetTargetPosition projects lat/lon around
 * ControlRoomManager's center, not the DroneSettings map center used by the other AR placement
 * code.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DroneMarker3D : MonoBehaviour
{

    public TMP_Text droneNameText;
    public TMP_Text dronePosText;
    public Transform billboardTrans;
    void Start()
    {

    }

    void Update()
    {

        // Each frame closes 30% of the remaining gap, e.g. a 10-unit gap becomes 7, then 4.9, so
        // the marker eases in rather than jumping.
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 0.3f);
        transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRot, 0.3f);
    }

    private void LateUpdate()
    {
        if (ARSystem.instance.droneCameraTranform != null)
        {
            billboardTrans.LookAt(transform.position + ARSystem.instance.droneCameraTranform.rotation * Vector3.forward,
                                    ARSystem.instance.droneCameraTranform.rotation * Vector3.up);

            // Scale grows linearly with distance to the camera, keeping apparent size steady; at
            // 100 units with scaleFactor 0.05 the scale is 5.
            billboardTrans.localScale = Vector3.one * Vector3.Distance(transform.position, ARSystem.instance.droneCameraTranform.position) * scaleFactor;
        }
    }

    public float scaleFactor = .05f;

    //***************  update value from drone
    Vector3 targetPos = Vector3.zero;
    Quaternion targetRot = Quaternion.identity;

    public void SetTargetPosition(double lat, double lon, double alt)
    {
        float xx, yy;
        var cos = Mathf.Cos((float)ControlRoomManager.centerLat * Mathf.Deg2Rad);
        xx = (float)((lon - ControlRoomManager.centerLon) * cos) * 364173;
        yy = (float)(lat - ControlRoomManager.centerLat) * 364173;
        targetPos = new Vector3(xx, (float)alt, yy);
    }

    public void SetTargetRotation(float yaw)
    {
        targetRot = Quaternion.Euler(0, yaw,0);
    }
}
