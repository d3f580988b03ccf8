/*
 * Shows a timed banner when the SmartFox or video connection drops, hides it on reconnect, and
 * turns input controls off and on with the video. Start subscribes to the static SmartfoxManager
 * events, and to CockpitLoader.webRTCPlayer's video events if that player exists then. OnDestroy
 * removes the same handlers. Each drop runs MessageTimed, which sets the text and shows
 * messageObject for six seconds.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class ConnectionMessages : MonoBehaviour
{
    public GameObject messageObject;
    public TMP_Text messageText;

    void Start()
    {
        SmartfoxManager.onSFSDisconnect += OnSfsDissConnect;
        SmartfoxManager.onSFSConnect += OnSfsConnect;

        // The player is checked only at Start, so one created later never reaches these handlers.
        if (CockpitLoader.webRTCPlayer != null)
        {
            CockpitLoader.webRTCPlayer.OnVideoDissconnect += OnVideoDisConnect;
            CockpitLoader.webRTCPlayer.OnVideoConnect += OnVideoConnected;
        }
    }

    void OnDestroy()
    {
        SmartfoxManager.onSFSDisconnect -= OnSfsDissConnect;
        SmartfoxManager.onSFSConnect -= OnSfsConnect;

        if (CockpitLoader.webRTCPlayer != null)
        {
            CockpitLoader.webRTCPlayer.OnVideoDissconnect -= OnVideoDisConnect;
            CockpitLoader.webRTCPlayer.OnVideoConnect -= OnVideoConnected;
        }
    }

       public void OnSfsDissConnect()
    {
        StartCoroutine(MessageTimed("Network error, Please Wait"));
    }

    public void OnSfsConnect()
    {
        messageObject.SetActive(false);
    }

    public void OnVideoDisConnect()
    {
        StartCoroutine(MessageTimed("Video Reconnect"));
        if (InputCommands.instance != null)
        {
            InputCommands.instance.SetControlsActive(false);
        }
    }

    public void OnVideoConnected()
    {
        messageObject.SetActive(false);
        if (InputCommands.instance != null)
        {
            // On video return, controls follow SmartfoxManager's isControlsEnabled flag rather
            // than simply turning back on.
            InputCommands.instance.SetControlsActive(SmartfoxManager.instance.isControlsEnabled);
        }
    }

    IEnumerator MessageTimed(string message)
    {
        messageText.text = message;
        messageObject.SetActive(true);
        yield return new WaitForSeconds(6);
        messageObject.SetActive(false);


    }
}
