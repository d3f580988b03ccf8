/*
 * Drives a row of status icons from alert values that SmartfoxManager publishes. Start decides
 * which icons are visible: first from an optional "alerticons" config list, then by hiding six
 * icons when DroneSettings.isGimbal is set. It then subscribes to the alert, admin and battery
 * events and draws the current state at once. UpdateIcons reads integer codes from
 * SmartfoxManager.alertSFSO and picks a sprite for each icon, while the admin and drone battery
 * icons are set by their own events.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertIcons : MonoBehaviour
{
    [SerializeField]
    private Image compassImage;
    [SerializeField]
    private Image gpsImage;
    [SerializeField]
    private Image batteryImage;
    [SerializeField]
    private Image networkImage;
    [SerializeField]
    private Image collisionImage;
    [SerializeField]
    private Image signalImage;
    [SerializeField]
    private Image weatherImage;
    [SerializeField]
    private Image diskImage;
    [SerializeField]
    private Image sdcardImage;
    [SerializeField]
    private Image adminImage;
    [SerializeField]
    private Image phoneBatteryImage;
    [SerializeField]
    private Image phoneTempImage;

    /// <summary>
    /// Each two-state sprite array needs at least two entries, because UpdateIcons indexes 0 and 1
    /// directly.
    /// </summary>
    [SerializeField]
    private Sprite[] compassSprite;
    [SerializeField]
    private Sprite[] gpsSprite;
    [SerializeField]
    private Sprite batteryBlueSprite;
    [SerializeField]
    private Sprite batteryYellowSprite;
    [SerializeField]
    private Sprite batteryRedSprite;
    [SerializeField]
    private Sprite[] networkSprite;
    [SerializeField]
    private Sprite[] collisionSprite;
    [SerializeField]
    private Sprite[] signalSprite;
    [SerializeField]
    private Sprite[] weatherSprite;
    [SerializeField]
    private Sprite diskOnSprite;
    [SerializeField]
    private Sprite diskErrorSprite;
    [SerializeField]
    private Sprite sdcardOnSprite;
    [SerializeField]
    private Sprite sdcardErrorSprite;
    [SerializeField]
    private Sprite adminOnSprite;
    [SerializeField]
    private Sprite adminOffSprite;
    [SerializeField]
    private Sprite phoneBatteryFullSprite;
    [SerializeField]
    private Sprite phoneBatteryMiddleSprite;
    [SerializeField]
    private Sprite phoneBatteryLowSprite;
    [SerializeField]
    private Sprite phoneTempFullSprite;
    [SerializeField]
    private Sprite phoneTempMiddleSprite;
    [SerializeField]
    private Sprite phoneTempLowSprite;

    void Start()
    {
        // Without the "alerticons" key, every icon keeps its scene visibility. With it, all icons
        // are hidden first and only those whose "key" appears in the elements array are shown
        // again; unknown keys are ignored and a repeated key just shows the same icon again.
        if (ConfigLoader.configData.HasField("alerticons"))
        {
            compassImage.gameObject.SetActive(false);
            gpsImage.gameObject.SetActive(false);
            batteryImage.gameObject.SetActive(false);
            networkImage.gameObject.SetActive(false);
            collisionImage.gameObject.SetActive(false);
            signalImage.gameObject.SetActive(false);
            weatherImage.gameObject.SetActive(false);
            diskImage.gameObject.SetActive(false);
            sdcardImage.gameObject.SetActive(false);
            adminImage.gameObject.SetActive(false);
            phoneBatteryImage.gameObject.SetActive(false);
            phoneTempImage.gameObject.SetActive(false);
            // Each element's "key" string selects one icon in the switch below.
            JSONObject elements = ConfigLoader.configData["alerticons"]["elements"];

            for (int i = 0; i < elements.Count; i++)
            {
                switch (elements[i]["key"].str)
                {
                    case "compass":
                        compassImage.gameObject.SetActive(true);
                        break;
                    case "gps":
                        gpsImage.gameObject.SetActive(true);
                        break;
                    case "battery":
                        batteryImage.gameObject.SetActive(true);
                        break;
                    case "network":
                        networkImage.gameObject.SetActive(true);
                        break;
                    case "collision":
                        collisionImage.gameObject.SetActive(true);
                        break;
                    case "signal":
                        signalImage.gameObject.SetActive(true);
                        break;
                    case "weather":
                        weatherImage.gameObject.SetActive(true);
                        break;
                    case "disk":
                        diskImage.gameObject.SetActive(true);
                        break;
                    case "sdcard":
                        sdcardImage.gameObject.SetActive(true);
                        break;
                    case "admin":
                        adminImage.gameObject.SetActive(true);
                        break;
                    case "phonebattery":
                        phoneBatteryImage.gameObject.SetActive(true);
                        break;
                    case "phonetemp":
                        phoneTempImage.gameObject.SetActive(true);
                        break;
                }
            }
        }


        SmartfoxManager.AlertsUpdate += UpdateIcons;
        SmartfoxManager.OnAdminUpate += AdminUpdate;
        SmartfoxManager.batteryLevel += SetBatteryLevel;

        // Runs after the config pass, so in gimbal mode these six icons stay hidden even when the
        // config lists them.
        if (DroneSettings.isGimbal)
        {
            compassImage.gameObject.SetActive(false);
            collisionImage.gameObject.SetActive(false);
            signalImage.gameObject.SetActive(false);
            sdcardImage.gameObject.SetActive(false);
            diskImage.gameObject.SetActive(false);
            weatherImage.gameObject.SetActive(false);
        }

        // Draws the alert state already held instead of waiting for the next AlertsUpdate.
        UpdateIcons();

        // In a replay room, the admin icon keeps its scene sprite until OnAdminUpate fires.
        if (DroneSettings.isReplayRoom == false)
        {
            AdminUpdate(SmartfoxManager.adminUser);
        }

    }

    private void OnDestroy()
    {
        SmartfoxManager.AlertsUpdate -= UpdateIcons;
        SmartfoxManager.OnAdminUpate -= AdminUpdate;
        SmartfoxManager.batteryLevel -= SetBatteryLevel;

    }


    /// <summary>
    /// Only the sprite changes; whether the admin icon is visible is decided in Start.
    /// </summary>
    private void AdminUpdate(bool active)
    {
        adminImage.sprite = (active) ? adminOnSprite : adminOffSprite;
    }

    /// <summary>
    /// Thresholds on level: 50 and above is blue, 30 to 49 is yellow, and anything lower, including
    /// negative values, is red. roomId does not affect the result.
    /// </summary>
    public void SetBatteryLevel(int level, int roomId)
    {
        if (level > 49)
        {
            batteryImage.sprite = batteryBlueSprite;
        }
        else if (level > 29)
        {
            batteryImage.sprite = batteryYellowSprite;
        }
        else
        {
            batteryImage.sprite = batteryRedSprite;
        }
    }

    private void UpdateIcons()
    {
        // Until an alert object has arrived, the sprites stay as they are.
        if (SmartfoxManager.alertSFSO != null)
        {

            int cp = SmartfoxManager.alertSFSO.GetInt("cp");
            // For compass, GPS, network and collision, a code of exactly 1 selects index 0 and any
            // other code selects index 1.
            compassImage.sprite = (cp == 1) ? compassSprite[0] : compassSprite[1];


            int gs = SmartfoxManager.alertSFSO.GetInt("gs");
            gpsImage.sprite = (gs == 1) ? gpsSprite[0] : gpsSprite[1];


            int nt = SmartfoxManager.alertSFSO.GetInt("nt");
            networkImage.sprite = (nt == 1) ? networkSprite[0] : networkSprite[1];


            int vs = SmartfoxManager.alertSFSO.GetInt("vs");
            collisionImage.sprite = (vs == 1) ? collisionSprite[0] : collisionSprite[1];


            int ww = SmartfoxManager.alertSFSO.GetInt("ww");
            // Weather uses index 0 for codes up to 1, so 0 and negative values count too. Signal
            // uses index 0 only above 50, so 50 itself gives index 1.
            weatherImage.sprite = (ww <= 1) ? weatherSprite[0] : weatherSprite[1];

            int sg = SmartfoxManager.alertSFSO.GetInt("sg");
            signalImage.sprite = (sg > 50) ? signalSprite[0] : signalSprite[1];


            // The storage statuses show the on sprite only for code 2 and the error sprite for
            // every other value.
            int sdcstatus = SmartfoxManager.alertSFSO.GetInt("sdstatus");
            sdcardImage.sprite = (sdcstatus == 2) ? sdcardOnSprite : sdcardErrorSprite;


            int imstatus = SmartfoxManager.alertSFSO.GetInt("imstatus");
            diskImage.sprite = (imstatus == 2) ? diskOnSprite : diskErrorSprite;


            // Phone battery maps 2 to full, 1 to middle and anything else to low.
            int pbs = SmartfoxManager.alertSFSO.GetInt("pbs");
            if (pbs == 2)
                phoneBatteryImage.sprite = phoneBatteryFullSprite;
            else if (pbs == 1)
                phoneBatteryImage.sprite = phoneBatteryMiddleSprite;
            else
                phoneBatteryImage.sprite = phoneBatteryLowSprite;


            // Phone temperature runs the other way: 0 is full, 1 is middle and any other value is
            // low.
            int temp = SmartfoxManager.alertSFSO.GetInt("pts");

            if (temp == 0)
                phoneTempImage.sprite = phoneTempFullSprite;
            else if (temp == 1)
                phoneTempImage.sprite = phoneTempMiddleSprite;
            else
                phoneTempImage.sprite = phoneTempLowSprite;

        }
    }
}
