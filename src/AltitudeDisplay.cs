/*
 * Shows the drone's altitude as a whole number with an M or FT label. The number is refreshed on
 * each altitude event, and the label whenever the unit setting changes.
 */
using UnityEngine;
using TMPro;

public class AltitudeDisplay : MonoBehaviour
{
    [SerializeField] private TMP_Text AltitudeText;
    [SerializeField] private TMP_Text AltitudeUnits;

    void Start()
    {
        SmartfoxManager.instance.droneAltitude += UpdateAltitude;
        SmartfoxManager.OnUnitsChanged += UnitsChanged;
        // Sets the label once at start, so it matches the current setting before any units event
        // arrives.
        UnitsChanged();
    }

    void OnDestroy()
    {
         SmartfoxManager.instance.droneAltitude -= UpdateAltitude;
        SmartfoxManager.OnUnitsChanged -= UnitsChanged;
    }

    public void UpdateAltitude(float alt)
    {
        // The incoming value is treated as feet. For example, 100 ft times 0.3048 is 30.48, which
        // displays as 30.
        if (DroneSettings.isMetricUnits)
            alt = alt * 0.3048f;

        AltitudeText.text = ((int)alt).ToString();
    }

    void UnitsChanged()
    {
        if (DroneSettings.isMetricUnits)
            AltitudeUnits.text = "M";
        else
            AltitudeUnits.text = "FT";
    }
}
