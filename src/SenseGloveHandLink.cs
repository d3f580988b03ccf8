/*
 * Links one tracked glove hand to the scene. Init sets it up once, and UpdateHand runs each frame
 * to follow the connection, replay force feedback and finger glow until their timers expire, and
 * cache encoder angles and flexion. HandHapticsUpdate and HandHapticsUpdateBuzz only store levels
 * and start the timers that UpdateHand counts down, so UpdateHand must be called every frame for
 * them to take effect and to switch off.
 */
using SG;
using SGCore;
using SGCore.SG;
using UnityEngine;
using SGCore.Haptics;
using Sfs2X.Entities.Data;

public class SenseGloveHandLink : MonoBehaviour
{
    public SG_TrackedHand sghand;
    public SenseGlove senseGlove;

    public bool isConnected;
    public float[][] encoderReadings;
    public float[] flexion;

    public Material[] fingerMaterials;

    /// <summary>
    /// Per-finger values for the _Alpha of fingerMaterials, taken as a level out of 100;
    /// fingerMaterials needs at least five entries.
    /// </summary>
    public float[] fingerGlowValue = new float[5];
    public int[] fingerForces = new int[5];
    public float glowTimer;
    public float fingerForceTimer;
    private SG_FFBCmd ffbCmd = SG_FFBCmd.Off;
    private bool isRightHanded;
    public void Init(bool rightHanded)
    {
        isRightHanded = rightHanded;
        if (sghand != null)
        {
            
            sghand.Setup();
            // The hand model stays hidden unless a glove is connected; if no glove is found here,
            // UpdateHand looks it up again each frame.
            sghand.HandModelEnabled = false;
            if (sghand.IsConnected())
            {
                senseGlove = GetSeseGlove(rightHanded); 
                sghand.HandModelEnabled = true;
            }
        }
    }

    public void UpdateHand()
    {
        if (sghand != null)
        {
            isConnected = sghand.IsConnected();
            sghand.HandModelEnabled = isConnected;

            if (isConnected)
            {
                // While the timer is positive the current forces are resent every frame; on the
                // frame it reaches zero the forces are cleared first, so the last command sent is
                // all zeros and switches feedback off.
                if (fingerForceTimer > 0)
                {
                    fingerForceTimer -= Time.deltaTime;
                    if (fingerForceTimer <= 0)
                    {
                        for (int i = 0; i < fingerForces.Length; i++)
                        {
                            fingerForces[i] = 0;
                        }
                    }

                    ffbCmd = new SG_FFBCmd(fingerForces);
                    sghand.SendCmd(ffbCmd);
                }

                if (glowTimer > 0)
                {
                    glowTimer -= Time.deltaTime;
                    if (glowTimer <= 0)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            fingerGlowValue[i] = 0;
                            fingerMaterials[i].SetFloat("_Alpha", fingerGlowValue[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            fingerMaterials[i].SetFloat("_Alpha", fingerGlowValue[i]);
                        }
                    }
                }


                if (senseGlove != null)
                {
                    if (senseGlove.GetSensorData(out SG_SensorData sensorData))
                    {
                        encoderReadings = sensorData.SensorAngles;
                    }
                    sghand.GetNormalizedFlexion(out flexion);
                }
                else
                {
                    senseGlove = GetSeseGlove(isRightHanded);
                }
            }
        }
    }

    public void HandHapticsUpdate(int[] array, float duration)
    {
        // Only the first array.Length fingers are copied, so the rest keep their earlier force;
        // more than five entries run past the arrays.
        for (int i = 0; i < array.Length; i++)
        {
            fingerForces[i] = array[i];
            fingerGlowValue[i] = fingerForces[i] / 100;
        }

        // Glow is recomputed for all five fingers as force / 100f, e.g. a force of 80 gives 0.8.
        for (int i = 0; i < fingerForces.Length; i++)
        {
            fingerGlowValue[i] = fingerForces[i] / 100f;
        }

        fingerForceTimer = duration;
        glowTimer = duration;
    }
    public void HandHapticsUpdateBuzz(int[] array, float duration)
    {
        int[] buzzLevels = new int[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            buzzLevels[i] = array[i];
            fingerGlowValue[i] = buzzLevels[i] / 100f;
        }

        glowTimer = duration;
        SG_TimedBuzzCmd cmd = new SG_TimedBuzzCmd(new SG_BuzzCmd(buzzLevels), duration, 0f);
        // The glow timer starts even when no glove is connected, but the buzz is only sent to a
        // connected hand.
        if (sghand != null && sghand.IsConnected())
        {
            sghand.SendCmd(cmd);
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

    public void SendHaptic()
    {
        ISFSObject data = new SFSObject();
        data.PutBool("isLeftHand", false);

        data.PutIntArray("ffb", new int[5]);
        data.PutIntArray("buzz", new int[5]);

        SmartfoxManager.instance.SendPublicMessage("sghaptics", data);
    }

    public float[] GetData()
    {
        if (senseGlove != null)
        {
            // Flattens the 5 by 4 encoder angles finger by finger, so finger k, joint l lands at
            // index k * 4 + l, e.g. 2, 3 goes to 11; null is returned when no glove is bound.
            float[] readings = new float[20];
            int index = 0;
            for (int k = 0; k < 5; k++)
            {
                for (int l = 0; l < 4; l++)
                {
                    readings[index] = encoderReadings[k][l];
                    index++;
                }
            }
            return readings;
        }
        return null;
    }
}
