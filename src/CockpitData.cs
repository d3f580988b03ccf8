/*
 * Holds the cockpit's seat, cockpit and camera references. Start turns on both side cameras when
 * custom window avatars are enabled, and SetEnableSeats shows or hides the seat object and both
 * seats together.
 */
using UnityEngine;

public class CockpitData : MonoBehaviour
{
    public DroneSeat seatLeft;
    public DroneSeat seatRight;
    public GameObject seatObject;
    public GameObject cockpit1;
    public GameObject cockpit2;
    public GameObject leftCamera;
    public GameObject rightCamera;

    void Start()
    {
        if (DroneSettings.customWindowAvatars)
        {
            leftCamera.SetActive(true);
            rightCamera.SetActive(true);

        }
    }
    public void SetEnableSeats(bool enable)
    {
        seatObject.SetActive(enable);
        seatLeft.gameObject.SetActive(enable);
        seatRight.gameObject.SetActive(enable);
    }
}
