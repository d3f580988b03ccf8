/*
 * Maps each wifiStrength report to one of three bar sprites and a percent label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SignalStrength : MonoBehaviour
{
    [SerializeField] TMP_Text  wifiText;
    [SerializeField] Image wifiSignal;
    [SerializeField] Sprite[] wifiSprites;

    void Start()
    {
        SmartfoxManager.wifiStrength += SetWifiStrength;
    }
    private void OnDestroy()
    {
        SmartfoxManager.wifiStrength -= SetWifiStrength;
    }
    public void SetWifiStrength(int signalStrength,int roomId){
        wifiSignal.enabled= true;
        // Above 80 uses sprite 0, 41 to 80 sprite 1, and 11 to 40 sprite 2. At 10 or below the
        // icon is hidden while the label still shows, e.g. "7%".
        if(signalStrength > 80){
            wifiSignal.sprite =wifiSprites[0];
        }else if(signalStrength > 40){
            wifiSignal.sprite =wifiSprites[1];
        }else if(signalStrength > 10){
            wifiSignal.sprite =wifiSprites[2];
        }else{
            wifiSignal.enabled= false;
        }
        if(wifiText != null)
        {
            wifiText.text = signalStrength.ToString()+"%";
        }
    }
}
