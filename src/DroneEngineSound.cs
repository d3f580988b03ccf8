/*
 * Eases one AudioSource's volume and pitch toward targets derived from AccelInput each frame. For
 * AccelInput 0.5, CurrentSpeed is 5, RPM is about 2546, target volume is 0.5 and target pitch is
 * about 1.09. Negative input clamps RPM to minEngineRPM and volume to minVolume.
 */
using UnityEngine;

public class DroneEngineSound : MonoBehaviour
{

    bool changeGearEffect;

    /// <summary>
    /// Static, so every engine shares one value; DroneSoundManager rewrites it each frame.
    /// </summary>
    public static float minVolume = 0.2f;

    public float engineTorque = 2500;
    public float maxEngineRPM = 6000;
    public float minEngineRPM = 1000;
    public float CurrentSpeed;
    public float AccelInput;

    AudioSource m_EngineAudio;
    public float MaxSpeed;
    public float engineRPM;

    void Start()
    {
        m_EngineAudio = GetComponent<AudioSource>();
    }


    public void Update()
    {
        // Mutes at once instead of easing when engine sound is turned off.
        if (!DroneSettings.engineSound)
        {
            m_EngineAudio.volume = 0;
            return;
        }
        CurrentSpeed = AccelInput * 10;
        engineRPM = Mathf.Clamp(CurrentSpeed * 309.26697f + minEngineRPM, minEngineRPM, maxEngineRPM);
        // Lerping by deltaTime times 5 closes part of the gap each frame. At 0.2 s or more per
        // frame, t clamps to 1 and the value jumps straight to the target.
        m_EngineAudio.volume = Mathf.Lerp(m_EngineAudio.volume, Mathf.Clamp(AccelInput, minVolume, .5f), Time.deltaTime * 5f);
        m_EngineAudio.pitch = Mathf.Lerp(m_EngineAudio.pitch, Mathf.Lerp(.96f, 1.5f, (engineRPM - minEngineRPM / 1.25f) / (maxEngineRPM + minEngineRPM)), Time.deltaTime * 5f);
    }
}
