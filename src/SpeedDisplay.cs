/*
 * Shows the drone's speed as a whole number with a KPH or MPH label. The label is refreshed on
 * unit changes, and the value is converted at display time when metric is on.
 */
using UnityEngine;
using TMPro;

public class SpeedDisplay : MonoBehaviour
{
    [SerializeField] private TMP_Text speedText;
    [SerializeField] private TMP_Text speedUnits;

    void Start()
    {
        SmartfoxManager.droneSpeed += UpdateSpeed;
        SmartfoxManager.OnUnitsChanged += UnitsChanged;
        UnitsChanged();
    }

    void OnDestroy()
    {
        SmartfoxManager.droneSpeed -= UpdateSpeed;
        SmartfoxManager.OnUnitsChanged -= UnitsChanged;
    }

    public void UpdateSpeed(float speed, int roomId)
    {
        // Speed is treated as miles per hour. For example, 60 times 1.60934 is 96.56, which
        // displays as 96.
        if (DroneSettings.isMetricUnits)
            speed = speed * 1.60934f;

        speedText.text = ((int)speed).ToString();
    }

    void UnitsChanged()
    {
        if (DroneSettings.isMetricUnits)
            speedUnits.text = "KPH";
        else
            speedUnits.text = "MPH";
    }
}
