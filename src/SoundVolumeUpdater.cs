/*
 * Scales this object's audio source every frame by a shared master volume, starting from the
 * volume it had at Awake.
 */
using UnityEngine;

public class SoundVolumeUpdater : MonoBehaviour
{
    public static float masterVolume = 1f;

    AudioSource source;
    float baseVolume;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        baseVolume = source.volume;
    }

    void Update()
    {
        source.volume = baseVolume * masterVolume;
    }
}
