/*
 * Each frame caches the sensor angles of the glove the library returns, keeping the last reading
 * when none arrives, along with the normalized flexion of the SG_TrackedHand on the same object.
 */
using SG;
using SGCore;
using SGCore.SG;
using UnityEngine;

public class SenseGloveTracker : MonoBehaviour
{
    public float[][] encoderReadings;
    public float[] flexion;

    // Update is called once per frame
    void Update()
    {
        if (SenseGlove.GetSenseGlove(out SenseGlove glove) && glove.GetSensorData(out SG_SensorData sensorData))
        {
            encoderReadings = sensorData.SensorAngles;
        }
        GetComponent<SG_TrackedHand>().GetNormalizedFlexion(out flexion);
    }
}
