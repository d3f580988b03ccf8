/*
 * Shows each battery level raised by SmartfoxManager.batteryLevel as an image fill and a percent
 * label.
 */
using TMPro;
using Unity.TeleportationSystem;
using UnityEngine;
using UnityEngine.UI;

public class BatteryDisplay : MonoBehaviour
{
    [SerializeField] Image battery;
    [SerializeField] TMP_Text batteryText;

    void Start()
    {
       SmartfoxManager.batteryLevel += SetBatteryLevel; 
    }
    private void OnDestroy()
    {
        SmartfoxManager.batteryLevel -= SetBatteryLevel;  
    }

    public void SetBatteryLevel(int level,int roomId)
    {
        // Level 75 gives fill 0.75 and text "75%".
        battery.fillAmount = level * 0.01f;
        batteryText.text = level.ToString() + "%";
    }
}
