/*
 * Replays a recorded DroneData through SmartfoxManager. Each frame it advances a clock from zero
 * and sends the next sample in each of the four position and rotation lists once the clock passes
 * that sample's time; the fr lists go through the FR dispatch calls.
 */
using UnityEngine;

public class PlayData : MonoBehaviour
{
    public DroneData data;

    /// <summary>
    /// Each index marks the next unsent sample in its list and stops at the list count.
    /// </summary>
    public int positionDataPoint = 0;
    public int rotDataPoint = 0;
    public int positionDataPointfr = 0;
    public int rotDataPointfr = 0;
    public float playTime = 0;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        playTime += Time.deltaTime;
        // At most one sample per list is sent each frame, so samples due together go out on
        // consecutive frames.
        if (positionDataPoint < data.dronePositions.Count&& playTime> data.dronePositions[positionDataPoint].time)
        {
            Vector3 point = data.dronePositions[positionDataPoint].pos;
            SmartfoxManager.instance.DispatchPositon(point, DroneSettings.roomID);
            positionDataPoint++;

        }

        if (rotDataPoint < data.droneRotations.Count && playTime > data.droneRotations[rotDataPoint].time)
        {
            Vector3 point = data.droneRotations[rotDataPoint].pos;
            SmartfoxManager.instance.DispatchRotation(point);
            rotDataPoint++;

        }

        if (positionDataPointfr < data.dronePositionsfr.Count && playTime > data.dronePositionsfr[positionDataPointfr].time)
        {
            Vector3 point = data.dronePositionsfr[positionDataPointfr].pos;
            SmartfoxManager.instance.DispatchPositonFR(point, DroneSettings.roomID);
            positionDataPointfr++;

        }

        if (rotDataPointfr < data.droneRotationsfr.Count && playTime > data.droneRotationsfr[rotDataPointfr].time)
        {
            Vector3 point = data.droneRotationsfr[rotDataPointfr].pos;
            SmartfoxManager.instance.DispatchRotationFR(point);
            rotDataPointfr++;
        }
    }
}
