/*
 * Drives the reference-point toggle button. A local click flips the button and broadcasts either
 * the drone's current longitude and latitude or a removal over the public message channel. Server
 * events for reference-point changes, radius updates and mission selection then update the button,
 * its visibility and an optional radius label. Observers see the state but never send.
 * Subscriptions to the static events are made in Awake and removed in OnDestroy, so a destroyed
 * instance receives no further callbacks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class ReferencePointSet : MonoBehaviour
{
    private ToggleButton referenceButton ;
    private TMP_Text radiusText;
    private void Awake()
    {
        // The toggle component is added at runtime, not found on the object, and is handed its
        // four sprite keys to load.
        referenceButton = gameObject.AddComponent<ToggleButton>();
        referenceButton.LoadFromAddresables("reference_set_button.png", "reference_set__done_button.png", "reference_set_button_gp.png", "reference_set__done_button_gp.png");
        if (!DroneSettings.isObserver)
        {
            referenceButton.gameObject.GetComponent<Button>().onClick.AddListener(OnReferenceSetClicked);
        }
        // The initial state comes from the session-wide flag, so a button created after the point
        // was set starts in the on state.
        referenceButton.isOn = SmartfoxManager.instance.isRefPointSet;

        Debug.Log("basic mode " + DroneSettings.basicMode);

        // The label is looked up as a child by name and may be absent, in which case radiusText
        // stays null.
        GameObject radiusObject = transform.Find("RadiusfText")?.gameObject;
        if (radiusObject != null)
        {
            radiusText = radiusObject.GetComponent<TMP_Text>();
        }
        SmartfoxPublicMessages.OnRadiusUpdate += UpdateRadius;
        MissionSelection.OnmissionSelect += OnScanModeChange;
        SmartfoxPublicMessages.OnRefPointSeted += SetRefPoint;
    }

    private void OnDestroy()
    {
        SmartfoxPublicMessages.OnRadiusUpdate -= UpdateRadius;
        MissionSelection.OnmissionSelect -= OnScanModeChange;
        SmartfoxPublicMessages.OnRefPointSeted -= SetRefPoint;
    }

    public void OnReferenceSetClicked()
    {
        if (DroneSettings.isObserver)
            return;
        Debug.Log("OnReferenceSetClicked");
        // The state flips before anything is sent. On means the point was just set and the
        // position goes out with longitude first; off sends the removal.
        referenceButton.isOn = !referenceButton.isOn;
        if (referenceButton.isOn)
        {
            SmartfoxManager.instance.sfsPublicMessages.SendRefPoint(SmartfoxManager.instance.current_longitude, SmartfoxManager.instance.current_latitude);
        }
        else
        {
            SmartfoxManager.instance.sfsPublicMessages.SendRefPointRemoved();
        }
        SoundManager.instance.PlayButtonClick();
    }

    public void SetRefPoint(bool isSet, double lon, double lat)
    {
        // Only Pro builds let the server event drive the button; otherwise the locally toggled
        // state is kept. A capture event is recorded in both cases.
        if (ConfigLoader.IsPro)
            referenceButton.isOn = isSet;
        if (isSet)
        {
            DataCaptureManager.Instance.AddEvent("ReferencePointSet");
        }
        else
        {
            DataCaptureManager.Instance.AddEvent("ReferencePointRemoved");
        }
    }

    public void OnScanModeChange(int scanMode, int missionID)
    {
        if (ConfigLoader.IsPro)
        {
            // In Pro builds the button is shown for scan mode 0 and hidden for every other mode;
            // missionID plays no part.
            if (scanMode == 0)
            {
                referenceButton.gameObject.SetActive(true);
            }
            else
            {
                referenceButton.gameObject.SetActive(false);
            }
        }
    }
    public void UpdateRadius(int radius)
    {
        // Without the optional label there is nothing to show.
        if (radiusText == null)
            return;
        // The number is shown as received and only the unit suffix changes: 50 gives "50m" or
        // "50ft".
        if (DroneSettings.isMetricUnits)
        {
            radiusText.text = radius.ToString() + "m";
        }
        else
        {
            radiusText.text = radius.ToString() + "ft";
        }
    }
}
