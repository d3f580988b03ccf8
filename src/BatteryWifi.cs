/*
 * Shows battery charge and wifi signal on a UI widget, driven by SmartfoxManager's static
 * batteryLevel and wifiStrength events. It subscribes to them in Start and unsubscribes in
 * OnDestroy, so a destroyed widget is no longer called. Awake first places the widget at one of
 * two fixed anchored positions, depending on free-flight mode.
 */
using SGCoreCs.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BatteryWifi : MonoBehaviour
{
    [SerializeField] private Image battery;
    [SerializeField] TMP_Text batteryText;
    [SerializeField] private TMP_Text wifiText;
    [SerializeField] private Image wifiSignal;
    [SerializeField] Sprite[] wifiSprites;

    private void Awake()
    {
        if (GameStateManager.IsFreeFlightMode)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(-44.85f, -300);
        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(74.1f, -103.1f);

        }

    }

    void Start()
    {   
        SmartfoxManager.batteryLevel += SetBatteryLevel;
        SmartfoxManager.wifiStrength += SetWifiStrength;
    }

    void OnDestroy()
    {
        SmartfoxManager.batteryLevel -= SetBatteryLevel;
        SmartfoxManager.wifiStrength -= SetWifiStrength;
    }

    public void SetBatteryLevel(int level, int roomId)
    {
        // The level is read as a percentage: 75 gives a fill of 0.75 and the label "75%".
        battery.fillAmount = level * .01f;
        batteryText.text = level.ToString("0") + "%";
    }

    public void SetWifiStrength(int signalStrength, int roomId)
    {
        wifiSignal.enabled = true;
        // The bands are: above 80 uses sprite 0, 41 to 80 uses sprite 1, 11 to 40 uses sprite 2,
        // and 10 or below hides the icon, so wifiSprites needs at least three entries.
        if(signalStrength > 80)
        {
            wifiSignal.sprite = wifiSprites[0];
        }
        else if (signalStrength > 40)
        {
            wifiSignal.sprite = wifiSprites[1];
        }
        else if (signalStrength > 10)
        {
            wifiSignal.sprite = wifiSprites[2];
        }
        else
        {
            wifiSignal.enabled = false;
        }

        if (wifiText != null)
            wifiText.text = signalStrength.ToString() + "%";
    }
}
