/*
 * Drives the photo controls: a single-shot button, a multi-shot toggle and a media counter, found
 * as optional children named TakePhoto, TakePhotoMulti and MediaCountText. Clicks are sent through
 * SmartfoxManager's sfsPublicMessages. The matching static SmartfoxPublicMessages events blink the
 * photo button, set the multi-shot toggle and refresh the counter. Observers see the buttons but
 * get no click handlers.
 */
using UnityEngine;
using TMPro;
using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using UnityEngine.Video;

public class PhotoButton : MonoBehaviour
{
    private ToggleButton captureImageButton;
    private ToggleButton captureImageMultiButton;
    private TMP_Text mediaCountText;

    void Awake()
    {
        // A missing child leaves its field null and skips its setup.
        var button = transform.Find("TakePhoto")?.gameObject;
        if (button != null)
        {
            captureImageButton = button.AddComponent<ToggleButton>();
            captureImageButton.LoadFromAddresables("take_picture_button.png",
                "taking_picture_button.png",
                "take_picture_button_gp.png",
                "taking_picture_button_gp.png");

            if (!DroneSettings.isObserver)
                button.GetComponent<Button>().onClick.AddListener(OnTakePhoto);
        }

        button = transform.Find("TakePhotoMulti")?.gameObject;
        if (button != null)
        {
            captureImageMultiButton = button.AddComponent<ToggleButton>();
            captureImageMultiButton.LoadFromAddresables("take_single_picture_multi_button.png",
                "take_single_picture_multi_active_button.png",
                "take_picture_multi_button_gp.png",
                "take_single_picture_multi_button.png");

            if (!DroneSettings.isObserver)
                button.GetComponent<Button>().onClick.AddListener(OnCaptureMultiClicked);
        }


        button = transform.Find("MediaCountText")?.gameObject;
        if (button != null)
        {
            mediaCountText = button.GetComponent<TMP_Text>();
            mediaCountText.text = SmartfoxPublicMessages.caputureCount.ToString();
        }

        // These are static events, so OnDestroy removes the handlers to keep a destroyed button
        // from being called.
        SmartfoxPublicMessages.OnCaptureMulti += OnCaptureMulti;
        SmartfoxPublicMessages.OnCaptureCountUpdate += UpdateMediaCount;
        SmartfoxPublicMessages.OnCaptureImage += OnCaptureImage;

    }

    /// <summary>
    /// Does nothing without the TakePhotoMulti child found in Awake.
    /// </summary>
    public void SetMultiPhotoActive(bool active)
    {
        if (captureImageMultiButton != null)
            captureImageMultiButton.gameObject.SetActive(active);
    }

    private void OnDestroy()
    {
        SmartfoxPublicMessages.OnCaptureMulti -= OnCaptureMulti;
        SmartfoxPublicMessages.OnCaptureCountUpdate -= UpdateMediaCount;
        SmartfoxPublicMessages.OnCaptureImage -= OnCaptureImage;
    }

    public void OnTakePhoto()
    {
        SoundManager.instance.PlayButtonClick();
        captureImageButton.AnimateBlink();
        SmartfoxManager.instance.sfsPublicMessages.SendShootPhoto();

        Debug.Log("take photo");

        AnalyticsManager.SendCustomEvent("imageCapture");
        DataCaptureManager.Instance.AddEvent("ImageCapture");
    }

    private void OnCaptureImage()
    {
        if (captureImageButton != null)
            captureImageButton.AnimateBlink();
    }

    /// <summary>
    /// Flips the toggle locally before sending, so the request carries the new state.
    /// OnCaptureMulti sets it again from a received status.
    /// </summary>
    public void OnCaptureMultiClicked()
    {
        captureImageMultiButton.isOn = !captureImageMultiButton.isOn;


        SoundManager.instance.PlayButtonClick();
        SmartfoxManager.instance.sfsPublicMessages.SendShootPhotoMulti(captureImageMultiButton.isOn);
        Debug.Log("take photo");

        DataCaptureManager.Instance.AddEvent("MultiImageCapture");
    }


    /// <summary>
    /// A received multi-capture state sets the toggle and DroneSettings.DisableVideoCheck to the
    /// same value.
    /// </summary>
    private void OnCaptureMulti(bool status)
    {
        if (captureImageMultiButton != null)
            captureImageMultiButton.isOn = status;
        DroneSettings.DisableVideoCheck = status;
    }


    private void UpdateMediaCount()
    {
        if (mediaCountText != null)
        {
            mediaCountText.text = SmartfoxPublicMessages.caputureCount.ToString();
        }
    }
}
