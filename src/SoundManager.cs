/*
 * Keeps one audio manager alive across scenes, with three sources: one for short effects, one for
 * music and one for looping background sound. A master volume sets the effect and music sources
 * and scales the background volume, so each setter ends by reapplying all three.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource efxSource;
    public AudioSource musicSource;
    public AudioSource bgmusicSource;
    public AudioClip buttonClickClip;
    public AudioClip missionBGClip;
    public AudioClip cockpitBGClip;

    float masterVolume = 1f;
    float bgVolume = 1f;

    void Awake()
    {
        // A second copy, as when a scene holding one is loaded again, destroys itself, so instance
        // stays the first one.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlaySingle(AudioClip clip, bool force)
    {
        // Without force, a clip already playing on the effect source is not cut off, and the new
        // clip is dropped.
        if (!force && efxSource.isPlaying)
            return;
        efxSource.clip = clip;
        efxSource.Play();
    }

    public void PlayButtonClick()
    {
        PlaySingle(buttonClickClip, true);
    }

    public void PlayMusic(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void SetValume(float volume)
    {
        bgVolume = volume;
        ApplyVolumes();
    }

    public void SetMasterVolume(float volume)
    {
        masterVolume = volume;
        ApplyVolumes();
    }

    public void SetMute()
    {
        efxSource.mute = true;
        musicSource.mute = true;
        bgmusicSource.mute = true;
    }

    public void ChangeBGMission(float volume)
    {
        ChangeBG(missionBGClip, volume);
    }

    public void ChangeBGCockpit(float volume)
    {
        ChangeBG(cockpitBGClip, volume);
    }

    void ChangeBG(AudioClip clip, float volume)
    {
        // The source restarts only when the clip changes or has stopped, so calling it again with
        // the same clip only changes the volume.
        if (bgmusicSource.clip != clip || !bgmusicSource.isPlaying)
        {
            bgmusicSource.clip = clip;
            bgmusicSource.loop = true;
            bgmusicSource.Play();
        }
        SetValume(volume);
    }

    void ApplyVolumes()
    {
        efxSource.volume = masterVolume;
        musicSource.volume = masterVolume;
        // For example, bgVolume 0.5 with master 0.8 gives 0.4 on the background source and 0.8 on
        // the other two.
        bgmusicSource.volume = bgVolume * masterVolume;
    }
}
