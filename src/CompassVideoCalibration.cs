/*
 * Drives a settings panel for video lag, AR altitude, units, location sharing and push-to-talk,
 * writing each change into DroneSettings statics. The altitude and video-lag buttons work as
 * single taps or as press-and-hold: the Pressed handlers set a step and a flag, and Update repeats
 * the step every 0.2 seconds until the Release handler clears them. Each change sends magnetic
 * declination, video lag and altitude through SmartfoxManager.SendSetting. OnCompassLag refreshes
 * the labels and is subscribed to SmartfoxManager.OnCompassLag between Start and OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class CompassVideoCalibration : MonoBehaviour
{
    /// <summary>
    /// Raised after every altitude step; it starts as an empty delegate, so invoking it needs no
    /// null check.
    /// </summary>
    public static System.Action OnAltitudeUpdate = () => { };

    [SerializeField] private Text compassCorrectionText = null;
    [SerializeField] private Text videoLagText = null;
    [SerializeField] private Text altitudeText = null;
    bool sendSave = false;
    int CompassIncrese = 0;
    float videoLagIncrease = 0;
    /// <summary>
    /// Step applied per altitude update in feet: 1, -1 or 0.
    /// </summary>
    int altitudeIncrese = 0;

    [SerializeField] private Text shareLocationText = null;
    [SerializeField] private GameObject shareLocationObject = null;

    [SerializeField] private Text pushToTalkText = null;
    [SerializeField] private GameObject pushToTalkObject = null;

    private void Start()
    {
        // The labels are filled once from the current settings before subscribing, so the panel is
        // correct even if no server update arrives.
        OnCompassLag();
        SmartfoxManager.OnCompassLag += OnCompassLag;
        if (shareLocationObject != null)
        {
            shareLocationObject.SetActive(false);
        }
        // The push-to-talk row is shown whenever its label is assigned, and the label shows the
        // current setting.
        if (pushToTalkText != null)
        {
            pushToTalkObject.SetActive(true);
            pushToTalkText.text = DroneSettings.isPushToTalk ? "ON" : "OFF";
            Debug.Log("push to talk " + DroneSettings.isPushToTalk);
        }
    }

    private void OnDestroy()
    {
        // Matches the subscription in Start, so the static event stops calling this panel once it
        // is destroyed.
        SmartfoxManager.OnCompassLag -= OnCompassLag;
    }

    public void OnShareLocation()
    {
        DroneSettings.isShareLocation = !DroneSettings.isShareLocation;
        shareLocationText.text = DroneSettings.isShareLocation?"ON":"OFF";
        // Stored as 1 or 0 under the location key, which WaitingScreenControl.GotoCockpit reads
        // back.
        PlayerPrefs.SetInt("location",DroneSettings.isShareLocation?1:0);
        PlayerPrefs.Save();

    }
    [SerializeField] private Text unitsText = null;
    void UpdateUnitsText()
    {
        if (DroneSettings.isMetricUnits)
            unitsText.text = "metric";
        else
            unitsText.text = "english";
    }
    public void OnUnitsChange()
    {
        // Observers cannot change units.
        if (DroneSettings.isObserver)
            return;
        
        DroneSettings.isMetricUnits = !DroneSettings.isMetricUnits;
        UpdateUnitsText();
        // The unit choice is not among the SendSetting arguments; the call resends the current
        // declination, lag and altitude.
        SmartfoxManager.instance.SendSetting(DroneSettings.magnetic_declination, DroneSettings.videoLag, DroneSettings.arAltitude);
        if (altitudeText != null)
        {
            // Altitude is kept in feet and converted only for display, e.g. 100 ft shows as
            // 30.48m.
            altitudeText.text = DroneSettings.isMetricUnits ? "" + (DroneSettings.arAltitude * 0.3048f) + "m" : DroneSettings.arAltitude + " ft";
        }
    }

    public void OnPushToTalk()
    {
        DroneSettings.isPushToTalk = !DroneSettings.isPushToTalk;
        

        pushToTalkText.text = DroneSettings.isPushToTalk ? "ON" : "OFF";

        PlayerPrefs.SetInt("pushtotalk",DroneSettings.isPushToTalk?1:0);
        PlayerPrefs.Save();

    }

    public void OnCompassLag()
    {
        videoLagText.text = "" + (DroneSettings.videoLag);
        if (altitudeText != null)
        {
            altitudeText.text = DroneSettings.isMetricUnits ? "" + (DroneSettings.arAltitude * 0.3048f) + "m" : DroneSettings.arAltitude + " ft";
        }
        if (unitsText != null)
        {
            UpdateUnitsText();
        }
    }

    #region buttons onclick

    bool isAltitudeChange = false;
    bool isCompassChange = false;
    bool isVideoLagChange = false;

    /// <summary>
    /// Press-and-hold start: sets a +1 ft step and lets Update repeat it, so the first step comes
    /// from Update once 0.2 seconds have passed since the last update.
    /// </summary>
    public void AltitudeIncresePressed()
    {
        if (DroneSettings.isObserver == true)
            return;
        isAltitudeChange = true;
        this.altitudeIncrese = 1;
    }

    public void AltitudeIncreseRelease()
    {
        if (DroneSettings.isObserver == true)
            return;
        isAltitudeChange = false;
        this.altitudeIncrese = 0;
    }

    public void AltitudeDecreasePressed()
    {
        if (DroneSettings.isObserver == true)
            return;
        isAltitudeChange = true;
        this.altitudeIncrese = -1;
    }

    public void AltitudeDecreaseRelease()
    {
        if (DroneSettings.isObserver == true)
            return;
        isAltitudeChange = false;
        this.altitudeIncrese = 0;
    }

    /// <summary>
    /// Single-tap version: applies one step, then resets the step to 0 so a later Update does not
    /// reuse it.
    /// </summary>
    public void AltitudeIncrease()
    {
        if (DroneSettings.isObserver == true)
            return;
        this.altitudeIncrese = 1;
        AltitudeUpdate();
        this.altitudeIncrese = 0;
    }


    public void AltitudeDecrease()
    {
        if (DroneSettings.isObserver == true)
            return;
        this.altitudeIncrese = -1;
        AltitudeUpdate();
        this.altitudeIncrese = 0;
    }

    float altitudeTimeStamp = 0;
    /// <summary>
    /// Each call moves the altitude by the current step with no bounds, refreshes the label, raises
    /// OnAltitudeUpdate and sends the settings; the timestamp makes Update wait 0.2 seconds before
    /// the next repeat.
    /// </summary>
    private void AltitudeUpdate()
    {
        //Calling this function continually
        altitudeTimeStamp = Time.time;
        DroneSettings.arAltitude += this.altitudeIncrese;
        altitudeText.text = DroneSettings.isMetricUnits ? "" + (DroneSettings.arAltitude * 0.3048f) + "m" : DroneSettings.arAltitude + " ft";
        sendSave = true;
        OnAltitudeUpdate();
        SmartfoxManager.instance.SendSetting(DroneSettings.magnetic_declination, DroneSettings.videoLag, DroneSettings.arAltitude);
    }

    public void VideoLagIncresePressed()
    {
        if (DroneSettings.isObserver == true)
            return;
        isVideoLagChange = true;
        this.videoLagIncrease = 0.1f;
    }

    public void VideoLagIncreseRelease()
    {
        if (DroneSettings.isObserver == true)
            return;
        isVideoLagChange = false;
        this.videoLagIncrease = 0;
    }

    public void VideoLagnDecreasePressed()
    {
        if (DroneSettings.isObserver == true)
            return;
        isVideoLagChange = true;
        this.videoLagIncrease = -0.1f;
    }

    public void VideoLagnDecreaseRelease()
    {
        if (DroneSettings.isObserver == true)
            return;
        isVideoLagChange = false;
        this.videoLagIncrease = 0;
    }

    public void VideoLagIncrease()
    {
        this.videoLagIncrease = 0.1f;
        VideoLagUpdate();
        this.videoLagIncrease = 0;
    }

    public void VideoLagDecrease()
    {
        this.videoLagIncrease = -0.1f;
        VideoLagUpdate();
        this.videoLagIncrease = 0;
    }
    float videoLagTimeStamp = 0;
    /// <summary>
    /// Adds the step and clamps the result to at least 0.2, e.g. 0.25 minus 0.1 gives 0.2; the
    /// timestamp paces the repeats from Update.
    /// </summary>
    private void VideoLagUpdate()
    {
        sendSave = true;
        videoLagTimeStamp = Time.time;
        DroneSettings.videoLag += this.videoLagIncrease;
        if (DroneSettings.videoLag < 0.2f)
        {
            DroneSettings.videoLag = 0.2f;
        }
        videoLagText.text = "" + (DroneSettings.videoLag);

        SmartfoxManager.instance.SendSetting(DroneSettings.magnetic_declination, DroneSettings.videoLag, DroneSettings.arAltitude);
       
    }

#endregion
    float compassTimeStamp = 0;
    private void Update()
    {
        // While a button is held, the step is repeated once more than 0.2 seconds have passed
        // since the last one, so at most about five steps a second.
        if (isVideoLagChange && (Time.time - videoLagTimeStamp) > 0.2f)
        {
            VideoLagUpdate();

        }

        if (isAltitudeChange && (Time.time - altitudeTimeStamp) > 0.2f)
        {
            AltitudeUpdate();

        }

    }

}
