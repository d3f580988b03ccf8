/*
 * Polls the left and right tracked hands each frame, shows each hand model only while it is
 * connected, and caches encoder angles and normalized flexion for GetData, which packs them into
 * one network object. Awake sets up only the right hand at start. The left glove, and a right
 * glove not found then, are looked up lazily in Update once the hand reports a connection.
 */
using SG;
using SGCore;
using SGCore.SG;
using UnityEngine;
using Sfs2X.Entities.Data;

public class SenseGloveManager : MonoBehaviour
{
    public SG_TrackedHand leftHand;
    public SG_TrackedHand rightHand;

    protected SG_HapticGlove leftGlove;
    protected SG_HapticGlove rightGlove;

    /// <summary>
    /// Null until a glove is found for that side; GetData uses these to decide which sides to
    /// include.
    /// </summary>
    public SenseGlove leftSenseGlove;
    public SenseGlove rightSenseGlove;

    public float[][] encoderReadingsLeft;
    public float[] flexionLeft;
    public float[][] encoderReadingsRight;
    public float[] flexionRight;


    public XRManager xrManager;

    void Awake()
    {


        if (rightHand != null)
        {
            rightHand.Setup();
            rightHand.HandModelEnabled = false;
            if (rightHand.IsConnected())
            {
                rightHand.HandModelEnabled = true;
                rightSenseGlove = GetSeseGlove(true);
            }
        }
    }

    private SenseGlove GetSeseGlove(bool right)
    {
        if (SenseGlove.GetSenseGlove(right, out SenseGlove glove))
        {
            return glove;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Checks the tracking source first and returns it if it is an SG_HapticGlove. The haptics
    /// source is checked only when there is no tracking source, and any other case gives null.
    /// </summary>
    public SG_HapticGlove CheckHapticGlove(SG_TrackedHand hand)
    {
        if (hand != null)
        {
            if (hand.handTrackingSource != null)
            {
                IHandPoseProvider poseProvider = hand.handTrackingSource.GetComponent<IHandPoseProvider>();
                if (poseProvider is SG_HapticGlove)
                {
                    return (SG_HapticGlove)poseProvider;
                }
            }
            else if (hand.hapticsSource != null)
            {
                IHandFeedbackDevice dev = hand.hapticsSource.GetComponent<IHandFeedbackDevice>();
                if (dev is SG_HapticGlove)
                {
                    return (SG_HapticGlove)dev;
                }
            }
        }

        return null;
    }

    // Update is called once per frame
    void Update()
    {
        if (leftHand != null)
        {
            bool isConnected = leftHand.IsConnected();
            leftHand.HandModelEnabled = isConnected;

            if (isConnected)
            {
                if (leftSenseGlove == null)
                {
                    leftSenseGlove = GetSeseGlove(false);
                }
                // A frame that returns no sensor data keeps the previous encoder angles.
                if (leftSenseGlove.GetSensorData(out SG_SensorData sensorData))
                {
                    encoderReadingsLeft = sensorData.SensorAngles;
                }
                
                leftHand.GetNormalizedFlexion(out flexionLeft);
            }
        }

        if (rightHand != null)
        {
            bool isConnected = rightHand.IsConnected();
            rightHand.HandModelEnabled = isConnected;

            if (isConnected)
            {
                if (rightSenseGlove == null)
                {
                    rightSenseGlove = GetSeseGlove(true);
                }
                if (rightSenseGlove.GetSensorData(out SG_SensorData sensorData))
                {
                    encoderReadingsRight = sensorData.SensorAngles;
                }
                
                rightHand.GetNormalizedFlexion(out flexionRight);
            }
        }
    }

    public ISFSObject GetData()
    {
        ISFSObject letData = new SFSObject();

        if (leftSenseGlove != null)
        {
            // Packs eight floats per hand: slots 0 to 3 take flexion entries 1 to 4, and slots 4
            // to 7 take the first four angles of encoder row 0.
            float[] apx = new float[8];
            float[] encoders = encoderReadingsLeft[0];
            for (int i = 0; i < 4; i++)
            {
                apx[i + 4] = encoders[i];
            }

            float[] normflex = flexionLeft;
            for (int i = 0; i < 4; i++)
            {
                apx[i] = normflex[i + 1];
            }

            // A side whose glove was never found adds no key, so the object may hold either entry,
            // both or neither.
            letData.PutFloatArray("fingersLeft", apx);
        }
        if (rightSenseGlove != null)
        {
            float[] apx = new float[8];
            float[] encoders = encoderReadingsRight[0];
            for (int i = 0; i < 4; i++)
            {
                apx[i + 4] = encoders[i];
            }

            float[] normflex = flexionRight;
            for (int i = 0; i < 4; i++)
            {
                apx[i] = normflex[i + 1];
            }

            letData.PutFloatArray("fingersRight", apx);
        }

        return letData;
    }
}
