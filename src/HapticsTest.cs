/*
 * A test panel for haptic waves on the left and right controllers. UI buttons change each side's
 * step length, period and scale, and start or stop that side's wave. While a side plays, Update
 * samples a raised sine once per step, clamps it to 1..255 and appends {a, dt} to that side's
 * SFSArray. Every 0.1 s, while either side plays, both arrays go out as one public "haptics"
 * message through SmartfoxManager and are replaced with empty ones. The PlayWave coroutines are
 * per-step loops driven by the left settings.
 */
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.XR;

public class HapticsTest : MonoBehaviour
{
    public TMP_Text amplitudeText;
    public TMP_Text durationText;
    public TMP_Text totalDurationText;
    public TMP_Text scaleText;
    public TMP_Text durationTextRight;
    public TMP_Text totalDurationTextRight;
    public TMP_Text scaleTextRight;


    public TMP_Text debugText;
    /// <summary>
    /// Stepped by 0.05 per button press and shown in amplitudeText; the wave formulas use the scale
    /// values instead.
    /// </summary>
    float amplitude = 0.5f;
    /// <summary>
    /// Step length in milliseconds: one left sample is produced every durationLeft ms while the
    /// left wave plays.
    /// </summary>
    int durationLeft = 100;
    float scaleLeft = 1.0f;
    /// <summary>
    /// Full sine period in milliseconds; with 100 and 1000, one cycle spans ten steps.
    /// </summary>
    int toataldurationLeft = 1000;

    int durationRight = 100;
    float scaleRight = 1.0f;
    int toataldurationRight = 1000;
    /// <summary>
    /// Set and cleared only by the Play/Stop buttons; Update reads them each frame.
    /// </summary>
    bool playingWaveLeft = false;
    bool playingWaveRight = false;

    /// <summary>
    /// Read only by the PlayWave coroutines to pick which side's array receives each sample.
    /// </summary>
    bool leftController = true;
    bool rightController = true;

    /// <summary>
    /// Samples collected since the last send; they are replaced after each send, so every message
    /// carries only new samples.
    /// </summary>
    ISFSArray left = new SFSArray();
    ISFSArray right = new SFSArray();

    /// <summary>
    /// Time of the last batch sent; it throttles messages to one per 0.1 s.
    /// </summary>
    public float lastSendTime;

    // Start is called before the first frame update
    void Start()
    {
        durationText.text = durationLeft + "";
        amplitudeText.text = amplitude + "";
        totalDurationText.text = toataldurationLeft + "";
        scaleText.text = scaleLeft + "";
        durationTextRight.text = durationRight + "";
        totalDurationTextRight.text = toataldurationRight + "";
        scaleTextRight.text = scaleRight + "";
        Vibration.Init();
    }

    /// <summary>
    /// Time of the previous left sample. iLeft is the step index within the current period.
    /// </summary>
    float leftWaveTimeStamp;
    int iLeft;
    float rightWaveTimeStamp;
    int iRight;


    // Update is called once per frame
    void Update()
    {
        // Converts milliseconds to seconds, so 1000 becomes 1.0 and 100 becomes 0.1.
        float dtLeft = toataldurationLeft/1000f;
        float tLeft = durationLeft/1000f;
        // A new sample is taken only once a full step has elapsed, so frames faster than the step
        // produce nothing.
        if(playingWaveLeft && Time.time-leftWaveTimeStamp>=tLeft){
        {
            leftWaveTimeStamp = Time.time;
            // Wraps the index once it passes period/step (1.0/0.1 = 10), so indices 0 through 10
            // are sampled before restarting at 0.
            if(iLeft > (dtLeft/tLeft)){
            {
                iLeft = 0;
            }
            
            }
            

            // A sine shifted to run from 0 to scaleLeft. With scale 1, step 0.1, period 1 and i =
            // 5, the phase is π and the value is 0.5.
            float aLeft = 0.5f * scaleLeft*Mathf.Sin(tLeft*iLeft*2*Mathf.PI/dtLeft) + 0.5f* scaleLeft;
            iLeft++;

            
            // Maps to the byte range (0.5 becomes 127), then clamps: scales above 1 saturate at
            // 255, and 0 is raised to 1.
            int a  = (int)(aLeft*255);
            if(a>255){
            {
                a=255;
            }
            }
            if(a<1){
            {
                a=1;
            }
            }

            // Each sample records the byte amplitude and its step length in milliseconds.
            ISFSObject sample= new SFSObject();
            sample.PutInt("a",a);
            sample.PutInt("dt",durationLeft);
            left.AddSFSObject(sample);
            
        }
        }

        // The right side mirrors the left with its own settings. It also logs each sample to
        // debugText and adds an "s" field.
        float dtRight = toataldurationRight/1000f;
        float tRight = durationRight/1000f;
        if(playingWaveRight && Time.time-rightWaveTimeStamp>=tRight){
        {
         if (playingWaveRight)
        {
            rightWaveTimeStamp = Time.time;
            if(iRight > (dtRight/tRight)){
            {
                iRight = 0;
            }

                // Only checked when the index wraps, so the log is cleared once it exceeds 300
                // characters at the end of a period.
                if(debugText.text.Length>300){
                {
                    debugText.text = "";
                }
                }
            }
            

            float aRight = 0.5f * scaleRight*Mathf.Sin(tRight*iRight*2*Mathf.PI/dtRight) + 0.5f* scaleRight;
            iRight++;
            debugText.text += "\n" + iRight + " A "+ aRight; 

            int a  = (int)(aRight*255);
            if(a>255){
            {
                a=255;
            }
            }
            if(a<1){
            {
                a=1;
            }
            }

            ISFSObject sample= new SFSObject();
            sample.PutInt("a",a);
            sample.PutInt("dt",durationRight);
            // "s" carries the same value as "a".
            sample.PutInt("s",a);
            right.AddSFSObject(sample);
            

        }
        }
        }

        // Sends at most one message per 0.1 s and only while a wave plays; both arrays go together
        // even if one is empty.
        if(Time.time-lastSendTime >= 0.1f )
        {
            if(playingWaveRight || playingWaveLeft){
            lastSendTime = Time.time;

            ISFSObject outgoingObj= new SFSObject();
            outgoingObj.PutSFSArray("left",left);
            outgoingObj.PutSFSArray("right",right);
            // With no SmartfoxManager instance the call is skipped, but the arrays below are still
            // replaced, so that batch is dropped.
            SmartfoxManager.instance?.SendPublicMessage("haptics",outgoingObj);
            left = new SFSArray();
            right = new SFSArray();
            }

        }
    }

    public void PlayHaptic()
    {
    }

    /// <summary>
    /// Only raises the flag; Update starts sampling on the next frame once a step has passed since
    /// the last left sample.
    /// </summary>
    public void PlayHapticWave()
    {
        playingWaveLeft = true;
    }
    public void StopHapticsWave()
    {
        playingWaveLeft = false;
    }
    public void PlayHapticWaveRight()
    {
        playingWaveRight = true;
    }
    public void StopHapticsWaveRight()
    {
        playingWaveRight = false;
    }

    /// <summary>
    /// Coroutine variant of the left wave: samples once per step, copies each sample into the
    /// arrays of the enabled sides and sends batches on the same 0.1 s throttle. It runs until
    /// playingWaveLeft is cleared.
    /// </summary>
    IEnumerator PlayWave()
    {
        int  i=0;
        float T = toataldurationLeft / 1000f;
        debugText.text = "";
        float dt = durationLeft/1000f;
        while(playingWaveLeft)
        {
            // Wraps the index after period/step steps and trims the debug log past 300 characters
            // at that moment.
            if(i > (T/dt))
            {
                i=0;

                if(debugText.text.Length>300){
                {
                    debugText.text = "";
                }
                }
            }
            

            float a = 0.5f * scaleLeft*Mathf.Sin(dt*i*2*Mathf.PI/T) + 0.5f* scaleLeft;
            i++;
            debugText.text += "\n" + i + " A "+ a; 

            int newa  = (int)(a*255);
            if(newa>255){
            {
                newa=255;
            }
            }
            if(newa<1){
            {
                newa=1;
            }
            }

            
            // When both toggles are on, the same sample goes to both arrays.
            if (rightController)
            {
                ISFSObject sample= new SFSObject();
                sample.PutInt("a",newa);
                sample.PutInt("dt",durationLeft);
                right.AddSFSObject(sample);
            }
            if (leftController)
            {
                ISFSObject sample= new SFSObject();
                sample.PutInt("a",newa);
                sample.PutInt("dt",durationLeft);
                left.AddSFSObject(sample);
            }
            if(Time.time-lastSendTime >= 0.1f )
            {
                lastSendTime = Time.time;

                ISFSObject outgoingObj= new SFSObject();
                outgoingObj.PutSFSArray("left",left);
                outgoingObj.PutSFSArray("right",right);
                SmartfoxManager.instance?.SendPublicMessage("haptics",outgoingObj);
                left = new SFSArray();
                right = new SFSArray();
            }
            // Step and period are re-read after each wait, so button changes take effect from the
            // next step.
            yield return new WaitForSeconds(dt);
            dt = durationLeft/1000f;
            T = toataldurationLeft / 1000f;
        }
         
         
    }
    /// <summary>
    /// Older coroutine that drives XRManager's haptics directly each step with a float amplitude
    /// and the step in seconds, without batching.
    /// </summary>
    IEnumerator PlayWaveold()
    {
        var i=0;
        var P = toataldurationLeft / 1000f;
        debugText.text = "";
        var dt = durationLeft/1000f;
        while(playingWaveLeft)
        {
            // P counts down by one step per loop and is reset to the full period once negative.
            // The sine below divides by this shrinking P, so its phase advances faster as P falls:
            // with period 1 and step 0.1, P runs 0.9, 0.8, and so on.
            P-=dt;
            if(P<0)
            {
                P = toataldurationLeft/1000f;
            }
            

            var a = 0.5f * scaleLeft*Mathf.Sin(dt*i*2*Mathf.PI/P) + 0.5f* scaleLeft;
            i++;
            if (rightController)
            {
                XRManager.Instance.SendRightHaptics(a, dt);
            }
            if (leftController)
            {
                XRManager.Instance.SendLeftHaptics(a, dt);
            }
            debugText.text += "\n" + i + " A "+ a; 
            yield return new WaitForSeconds(dt);
        }


    }

    /// <summary>
    /// Amplitude moves in steps of 0.05 with no bounds, so it can go below zero.
    /// </summary>
    public void IncreaseAmplitude()
    {
        amplitude += 0.05f;
        amplitudeText.text = amplitude + "";
    }
    public void DecreaseAmplitude()
    {
        amplitude -= 0.05f;
        amplitudeText.text = amplitude + "";
    }

    /// <summary>
    /// These toggle handlers affect only the coroutine paths, not Update.
    /// </summary>
    public void LeftControllerValueChanged(bool val)
    {
        leftController = val;
    }
    public void RightControolerValueChanged(bool val)
    {
        rightController = val;
    }

    /// <summary>
    /// Step length changes by 10 ms; no lower bound is enforced.
    /// </summary>
    public void IncreaseDuration()
    {
        durationLeft += 10;
        durationText.text = durationLeft + "";
    }
    public void DecreaseDuration()
    {
        durationLeft -= 10;
        durationText.text = durationLeft + "";
    }
    /// <summary>
    /// Period changes by 100 ms; no lower bound is enforced.
    /// </summary>
    public void IncreaseTotalDuration()
    {
        toataldurationLeft += 100;
        totalDurationText.text = toataldurationLeft + "";
    }
    public void DecreaseTotalDuration()
    {
        toataldurationLeft -= 100;
        totalDurationText.text = toataldurationLeft + "";
    }

    /// <summary>
    /// Scale changes by 0.1; values above 1 push the peaks into the 255 clamp.
    /// </summary>
    public void IncreaseScale()
    {
        scaleLeft += 0.1f;
        scaleText.text = scaleLeft + "";
    }
    public void DecreaseScale()
    {
        scaleLeft -= 0.1f;
        scaleText.text = scaleLeft + "";
    }

    public void IncreaseDurationRight()
    {
        durationRight += 10;
        durationTextRight.text = durationRight + "";
    }
    public void DecreaseDurationRight()
    {
        durationRight -= 10;
        durationTextRight.text = durationRight + "";
    }
    public void IncreaseTotalDurationRight()
    {
        toataldurationRight += 100;
        totalDurationTextRight.text = toataldurationRight + "";
    }
    public void DecreaseTotalDurationRight()
    {
        toataldurationRight -= 100;
        totalDurationTextRight.text = toataldurationRight + "";
    }

    public void IncreaseScaleRight()
    {
        scaleRight += 0.1f;
        scaleTextRight.text = scaleRight + "";
    }
    public void DecreaseScaleRight()
    {
        scaleRight -= 0.1f;
        scaleTextRight.text = scaleRight + "";
    }

    /// <summary>
    /// Sends a fixed eight-byte buffer on channel 0 of XRManager's right device.
    /// </summary>
    public void PlayHapticBuffer()
    {
        var buff = new byte[] { 100, 100, 100, 100,100,100,100,100 };
        XRManager.Instance.rightDevice.SendHapticBuffer(0, buff);
    }
   
}
