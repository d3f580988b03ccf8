/*
 * Turns its own button into a start/stop recording toggle. A click flips the toggle and sends a
 * record request, and a received OnRecordingVideo status sets it again: on only for status 1, off
 * for any other value.
 */
using UnityEngine;
using TMPro;
using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using System;
using Object = UnityEngine.Object;
using System.Runtime.CompilerServices;

public class RecordVideoButton : MonoBehaviour
{
    private ToggleButton recordVideoButton;

    void Awake()
    {

        recordVideoButton = gameObject.AddComponent<ToggleButton>();
        recordVideoButton.LoadFromAddresables("start_recording_button.png",
            "stop_recording_button.png",
            "start_recording_button_gp.png",
            "stop_recording_button_gp.png");


        if (!DroneSettings.isObserver)
            gameObject.GetComponent<Button>().onClick.AddListener(OnRecordVideoClicked);
        SmartfoxPublicMessages.OnRecordingVideo += OnRecordVideo;
    }

    private void OnDestroy()
    {
        SmartfoxPublicMessages.OnRecordingVideo -= OnRecordVideo;
    }

    /// <summary>
    /// The request carries no on/off value; only the local toggle is flipped here.
    /// </summary>
    public void OnRecordVideoClicked()
    {
        Debug.Log("OnRecordVideoClicked");
        recordVideoButton.isOn = !recordVideoButton.isOn;

        SmartfoxManager.instance.sfsPublicMessages.SendRecordVideo();
        SoundManager.instance.PlayButtonClick();
    }


    private void OnRecordVideo(int status)
    {
        bool isStarted = (status == 1);
        recordVideoButton.isOn = isStarted;
    }

}
