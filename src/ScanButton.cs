/*
 * Gates and toggles the scan button. It is enabled once a reference point exists, or in Pro builds
 * for any scan mode other than 0, or whenever the server says so. A click asks for confirmation in
 * a popup, and the confirmed action flips the button and sends a start-scan message. Server scan
 * events then set the final on or off state and whether the video check is disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScanButton : MonoBehaviour
{
    private ToggleButtonColor scanButton;

    void Awake()
    {
        scanButton = gameObject.GetComponent<ToggleButtonColor>();
        // Several events call SetEnable, so whichever arrives last decides whether the button is
        // usable.
        scanButton.SetEnable(SmartfoxManager.instance.isRefPointSet);
        if (!DroneSettings.isObserver)
        {
            gameObject.GetComponent<Button>().onClick.AddListener(OnScanClicked);
        }
        SmartfoxPublicMessages.OnRefPointSeted += SetRefPoint;
        SmartfoxPublicMessages.OnScan += OnScan;
        MissionSelection.OnmissionSelect += OnScanModeChange;
        SmartfoxPublicMessages.OnScanButtonStatus += SetScanButtonActive;
    }

    private void OnDestroy()
    {
        SmartfoxPublicMessages.OnRefPointSeted -= SetRefPoint;
        SmartfoxPublicMessages.OnScan -= OnScan;
        MissionSelection.OnmissionSelect -= OnScanModeChange;
        SmartfoxPublicMessages.OnScanButtonStatus -= SetScanButtonActive;
    }

    public void OnScanClicked()
    {
        if (DroneSettings.isObserver)
            { return; }


        Debug.Log("OnScanClicked");

        // The prompt text follows the current state. StartScan runs on confirm for both start and
        // stop, and CancelScan runs on dismiss and changes nothing.
        PopupWindowManager.Instance.CreateWindow(this.scanButton.isOn ? "Stop Scan ?" : "Start Scan ?", StartScan, CancelScan);
        SoundManager.instance.PlayButtonClick();
   
    }
    private void StartScan()
    {
        // The button flips locally at once. The same message is sent in both directions, and
        // OnScan later overwrites the state with the server's value.
        scanButton.isOn = !scanButton.isOn;
        SmartfoxManager.instance.sfsPublicMessages.SendStartScan();
    }
    private void CancelScan()
    {

    }

    private void OnScan(bool enable)
    {
        scanButton.isOn = enable;
        // DisableVideoCheck is true exactly while the server reports a scan running.
        DroneSettings.DisableVideoCheck = enable;
    }

    public void OnScanModeChange(int scanMode, int missionID)
    {
        if (ConfigLoader.IsPro)
        {
            if (scanMode == 0)
            {
                // Mode 0 needs a reference point before scanning; any other mode enables the
                // button unconditionally.
                scanButton.SetEnable(SmartfoxManager.instance.isRefPointSet);
            }
            else
            {
                scanButton.SetEnable(true);
            }
        }
    }
      private void SetScanButtonActive(bool active)
    {
        scanButton.SetEnable(active);
    }

    public void SetRefPoint(bool isSet, double lon, double lat)
    {
        scanButton.SetEnable(isSet);
    }
}
