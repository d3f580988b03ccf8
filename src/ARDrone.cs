/*
 * Places this transform from server data for whichever item the control room has selected. Start
 * subscribes to SmartfoxManager position and angle events and to ControlRoomManager's selection
 * events, and OnDestroy removes the same handlers. Selecting a camera sets cameraSelected, pins
 * the transform to that camera's stored position and angles, and makes Update and both network
 * handlers return early. Selecting a drone clears the flag, so position and angle events for the
 * selected drone's room id reach the base class again.
 */
using UnityEngine;
using Sfs2X.Entities;
using Network;
using Sfs2X.Requests;

public class ARDrone : DroneTransform
{

    public bool cameraSelected;

    bool isGimbal;
    private void Start()
    {
        SmartfoxManager.screenAngle += UpdateRotetion;
        
        SmartfoxManager.instance.updateMapPosition += UpdatePosition;


        SmartfoxManager.instance.onTakeOff += OnTakeOff;

        ControlRoomManager.OnCameraItemSelected += OnCameraItemSelected;
        ControlRoomManager.OnDroneItemSelected += OnDroneItemSelected;

    }

    void OnDestroy()
    {

        SmartfoxManager.screenAngle -= UpdateRotetion;

        SmartfoxManager.instance.updateMapPosition -= UpdatePosition;

        SmartfoxManager.instance.onTakeOff -= OnTakeOff;

        ControlRoomManager.OnCameraItemSelected -= OnCameraItemSelected;
        ControlRoomManager.OnDroneItemSelected -= OnDroneItemSelected;


    }


    /// <summary>
    /// While a camera is selected the base update is skipped, so the pose set in
    /// OnCameraItemSelected is not overwritten.
    /// </summary>
    protected override void Update()
    {
        if(cameraSelected)
        {
            return;
        }

        base.Update();

    }

    void UpdatePosition(double longitude, double latitude, double altitude, int roomId)
    {

        if (cameraSelected)
        {
            return;
        }

        // Events for every room arrive here; only the one whose id matches the selected drone
        // moves this transform.
        if(roomId == ControlRoomManager.selectedDrone )
        {
            UpdateHaverSine(longitude, latitude, altitude, roomId);
        }
      
    }

    void UpdateRotetion(float tilt, float pan, float roll, int roomId)
    {

        if (cameraSelected)
        {
            return;
        }

        if (roomId == ControlRoomManager.selectedDrone)
        {
            UpdateScreenAngle(tilt, pan,roll, roomId);
        }

    }


    public void OnCameraItemSelected(CameraInfo cam)
    {
        cameraSelected = true;
        double lon = 0;
        double lat = 0;

        // A missing or unparsable value leaves the coordinate at 0. Example: with a center
        // latitude of 60 degrees, cos is 0.5, so a longitude 0.001 east of center gives x = 0.001
        // × 0.5 × 364173 ≈ 182.1, and a latitude 0.001 north gives z ≈ 364.2.
        double.TryParse(cam.data["camera_lat"].str, out lat);
        double.TryParse(cam.data["camera_lng"].str, out lon);

        var cos = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.Deg2Rad);

        float xx = (float)((lon - DroneSettings.mapData.centerLongitude) * cos) * 364173;
        float yy = (float)(lat - DroneSettings.mapData.centerLatitude) * 364173;
        transform.localPosition = new Vector3(xx, 0.0f, yy);


        int panAng = 0;
        int tilt = 0;

        int.TryParse(cam.data["tilt"].str, out tilt);
        int.TryParse(cam.data["camera_degrees"].str, out panAng);

        transform.localRotation = Quaternion.Euler(tilt, panAng, 0);
    }

    public void OnDroneItemSelected( DroneInfo drone)
    {
        cameraSelected = false;


        if (drone != null)
        {

            // Gimbal drones switch the base class to simple slerp rotation; a null drone leaves
            // both flags unchanged.
            if(drone.type == ItemType.GIMBAL)
            {
                isGimbal = true;
                rotationSimpleSlerp = true;
            }
            else
            {
                rotationSimpleSlerp = false;
                isGimbal = false;
            }

        }
    }


    public void SetCameraSlected(double longitude, double latitude)
    {
        cameraSelected = true;
    }
}
