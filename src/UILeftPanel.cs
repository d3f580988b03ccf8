/*
 * Feeds the left flight panel from SmartfoxManager events: heading turns a yaw dial, and speed and
 * altitude are written as whole numbers. The unit labels follow DroneSettings.isMetricUnits. Drone
 * events are joined only when a SmartfoxManager instance exists at Start, while unit changes are
 * always followed. OnEnable refreshes the labels on each activation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeftPanel : MonoBehaviour
{
    [SerializeField] private Transform yawCircle;
    [SerializeField] private Text speedText;
    Quaternion targetRotation = Quaternion.identity;
    [SerializeField] Text AltitudeText;

    [SerializeField] Text speedUnits;
    [SerializeField] Text AltitudeUnits;
    
    // Use this for initialization
    void Start()
    {
        if (SmartfoxManager.instance != null)
        {
            SmartfoxManager.screenAngle += UpdateRotation;
            SmartfoxManager.droneSpeed += UpdateSpeed;
            SmartfoxManager.instance.droneAltitude += UpdateAltitude;
        }
        SmartfoxManager.OnUnitsChanged += UnitsChanged;
        PerformenceTest.leftPanel = gameObject;
    }

    private void OnDestroy()
    {
        if (SmartfoxManager.instance != null)
        {
            SmartfoxManager.screenAngle -= UpdateRotation;
            SmartfoxManager.droneSpeed -= UpdateSpeed;
            SmartfoxManager.instance.droneAltitude -= UpdateAltitude;
        }
        SmartfoxManager.OnUnitsChanged -= UnitsChanged;
    }

    void UnitsChanged()
    {
        if (DroneSettings.isMetricUnits)
        { 
            speedUnits.text = "km/hr";
            AltitudeUnits.text = "meters";
        }
        else
        {
            speedUnits.text = "miles/hr";
            AltitudeUnits.text = "feet";
        }
    }

    private void OnEnable()
    {
        UnitsChanged();
    }

    private void Update()
    {
        // The dial moves 20% of the remaining angle each frame, so it eases toward the last
        // heading at a rate that depends on frame rate.
        yawCircle.localRotation = Quaternion.Slerp(yawCircle.localRotation, targetRotation, .2f);
    }

    public void UpdateRotation(float x, float y, float z, int roomId)
    {
        targetRotation = Quaternion.Euler(0, 0, y);
    }

    public void UpdateSpeed(float speed, int roomId)
    {
        if (DroneSettings.isMetricUnits)
        {
            // Incoming speed is converted from miles to kilometres per hour: 50 becomes 80.467,
            // shown as "80" because the int cast truncates.
            speed *= 1.60934f;
        }

        speedText.text = (int)speed + "";
    }

    public void UpdateAltitude(float alt)
    {
        if (DroneSettings.isMetricUnits)
        {
            // Converts feet to metres: 100 becomes 30.48, shown as "30".
            alt *= .3048f;
        }

        AltitudeText.text = (int)alt + "";
    }
}
