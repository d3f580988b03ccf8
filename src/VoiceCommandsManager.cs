// Spoken camera-tilt cues: plays the tilt-up or tilt-down clip when another pilot moves the gimbal.
using Sfs2X.Entities.Data;
using UnityEngine;

public class VoiceCommandsManager : MonoBehaviour
{
    public static VoiceCommandsManager instance;
    public AudioClip tiltUpClip;
    public AudioClip tiltDownClip;
    int lastTilt;

    void Awake()
    {
        instance = this;
    }

    // "pt_vset" carries the absolute tilt; "pt_hset" (pan only) has no cue.
    public void PlayTiltCommands(ISFSObject data)
    {
        if (!data.ContainsKey("tilt"))
        {
            return;
        }
        int tilt = data.GetInt("tilt");
        if (tilt != lastTilt)
        {
            SoundManager.instance.PlaySingle(tilt > lastTilt ? tiltUpClip : tiltDownClip, false);
        }
        lastTilt = tilt;
    }
}
