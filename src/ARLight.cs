/*
 * Once at start, sets the attached Light's intensity and direction from the room settings held by
 * the SmartfoxManager singleton, if any are present.
 */
using UnityEngine;

public class ARLight : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

        if (SmartfoxManager.instance.roomSettings != null)
        {
            var light = GetComponent<Light>();
            light.intensity = (float)SmartfoxManager.instance.roomSettings.GetDouble("brightness_level");
            // Pitch comes from the angle above the horizon, and yaw adds 180 to the bearing from
            // north, so a bearing of 30 gives a yaw of 210.
            light.transform.eulerAngles = new Vector3((float)SmartfoxManager.instance.roomSettings.GetDouble("angle_above_horizon"), 180 + (float)SmartfoxManager.instance.roomSettings.GetDouble("angle_from_north"), 0);
        }
    }
}
