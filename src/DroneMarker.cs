// A drone's marker on the control-room 2D map: its name, its number and its heading; a click selects the drone.
using UnityEngine;

public class DroneMarker : MapMarker
{
    public TMPro.TMP_Text markerName;
    public TMPro.TMP_Text markerSN;
    public Transform iconTrans;
    public UnityEngine.UI.Button button;

    // As a camera marker's icon: a heading of 90 leaves the icon unrotated.
    public void SetHeading(float angle)
    {
        iconTrans.localRotation = Quaternion.Euler(0, 0, 90 - angle);
    }
}
