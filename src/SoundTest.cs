/*
 * Runs an audio test panel. While enabled, it sweeps the background music's stereo pan back and
 * forth between -1 and 1 and mirrors it on a slider. The test button plays a clip at the current
 * pan and hides itself for half a second. When Dissonance is present, a second slider shows the
 * local player's voice amplitude.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundTest : MonoBehaviour
{
    [SerializeField] Button audioTestButton;

    [SerializeField] AudioSource audioSource;
    AudioSource bgAudioSource;

    public Slider audioMic;
    public Slider audioPan;
    Dissonance.DissonanceComms comms;

    /// <summary>
    /// The sign gives the sweep direction. At 0.2 per second, moving from 0 to 1 takes 5 seconds
    /// and a full swing from -1 to 1 takes 10.
    /// </summary>
    float panSpeed = 0.2f;

    bool panStart = false;
    float panVal = 0;
    // Start is called before the first frame update
    void Awake()
    {
        bgAudioSource = SoundManager.instance.bgmusicSource;

        if (!bgAudioSource)
            Debug.LogError(this.GetType() + ".Awake: there was no audioSource set.");

        var go = GameObject.Find("DissonanceSetup");
        if (go != null)
        {
            comms = go.GetComponent<Dissonance.DissonanceComms>();
        }


        audioTestButton.onClick.AddListener(() => { StartCoroutine(AudioPlayButtonEnable()); });
    }

    IEnumerator AudioPlayButtonEnable()
    {
        // Plays the test clip at the sweep's current pan, and the slider shows that value.
        audioSource.panStereo = audioPan.value = panVal;
        audioSource.Play();

        audioTestButton.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        audioTestButton.gameObject.SetActive(true);
    }
    private void OnEnable()
    {
        panStart = true;
    }

    public void OnDisable()
    {
        // Recentres the background music when the panel is disabled, so its pan does not carry
        // past the test.
        panVal = 0;
        if (bgAudioSource != null)
        {
            bgAudioSource.panStereo = audioPan.value = panVal;
        }
        panStart = false;
    }

    public void OnPlayeSound()
    {
        panStart = true;
        panVal = 0;
    }

    public void OnPlayLeft()
    {
        bgAudioSource.panStereo = -1;
        bgAudioSource.Play();
    }

    public void OnPlayRight()
    {
        bgAudioSource.panStereo = 1;
        bgAudioSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (panStart)
        {
            panVal += Time.deltaTime * panSpeed;
            bgAudioSource.panStereo = audioPan.value = panVal;
            if (panVal >= 1)
            {
                // The direction flips once panVal reaches either end. In the frame that triggers
                // the flip, it can step slightly past 1 or -1.
                panSpeed = -0.2f;
            }
            else if (panVal <= -1)
            {
                panSpeed = 0.2f;
            }
        }

        if (comms != null)
        {
            if (comms.LocalPlayerName != null)
            {
                var localPlayerState = comms.FindPlayer(comms.LocalPlayerName);
                if (localPlayerState != null)
                {
                    // The fourth root lifts quiet input for display: amplitude 0.0625 shows as
                    // 0.5, and 0.0016 shows as 0.2.
                    var amplitude = Mathf.Pow(localPlayerState.Amplitude, 0.25f);
                    audioMic.value = amplitude;
                }
            }
        }
    }
}
