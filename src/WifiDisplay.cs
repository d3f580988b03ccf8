/*
 * Sets the wifi sprite on this object's SpriteRenderer from SmartfoxManager.wifiStrength,
 * subscribing in Start and unsubscribing in OnDestroy. Above 80 uses sprite 0, 41 to 80 uses
 * sprite 1, 11 to 40 uses sprite 2, and 10 or below hides the sprite. The optional text shows the
 * raw percentage.
 */
using SGCoreCs.Managers;
using TMPro;
using UnityEngine;

public class WifiDisplay : MonoBehaviour
{
    [SerializeField] private TMP_Text wifiText;
    public Sprite[] wifiSprites;
    private SpriteRenderer wifiImage;

    private void Awake()
    {
        wifiImage = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        SmartfoxManager.wifiStrength += SetWifiStrength;
    }

    private void OnDestroy()
    {
        SmartfoxManager.wifiStrength -= SetWifiStrength;
    }

    public void SetWifiStrength(int signalStrength, int roomId)
    {
        wifiImage.enabled = true;
        if (signalStrength > 80)
        {
            wifiImage.sprite = wifiSprites[0];
        }
        else if (signalStrength > 40)
        {
            wifiImage.sprite = wifiSprites[1];
        }
        else if (signalStrength > 10)
        {
            wifiImage.sprite = wifiSprites[2];
        }
        else
        {
            wifiImage.enabled = false;
        }

        if (wifiText != null)
            wifiText.text = signalStrength.ToString() + "%";
    }
}
