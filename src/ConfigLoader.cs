/*
 * Downloads the basic, pro and enterprise UI configs, caches each text, and applies the one for
 * the selected tier by copying its fields into static settings the rest of the client reads. Load
 * fetches the three files in turn and applies a file as soon as it arrives if it matches the tier
 * saved in PlayerPrefs. ChangeConfig later switches tiers from the cache and saves the choice.
 * LoadCurrentConfig sets configData, which the panel getters search by cockpit key, so a config
 * must be applied before they are called.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ConfigLoader : MonoBehaviour
{
    public static string configurl = "DroneClientMiddleware/arclient_config/mobile_messages.json";
    public static string configurlPro = "DroneClientMiddleware/arclient_config/mobile_pro.json";
    public static string configurlEnterprise = "DroneClientMiddleware/arclient_config/mobile_enterprise.json";

    //basic
    //pro
    //enterprise

    public static int currentConfig = CONFIG_BASIC;
    /// <summary>
    /// Tier ids. They are stored under the "config" PlayerPrefs key and select which cached text is
    /// applied.
    /// </summary>
    public const int CONFIG_ENTERPRISE = 2;
    public const int CONFIG_PRO = 1;
    public const int CONFIG_BASIC = 0;
    public static JSONObject configData;
    public static bool leftStick = false;
    public static bool rightStick = false;
    public static bool xrController = false;
    public static bool xrHead = false;
    public static bool isStereo = false;
    public static int videWidth = 1920;
    public static int videoHeight = 1080;

    public static string videoUrl = "localGame://webrtc/unity.html";
    public static bool inputVertical = false;
    public static bool startMessage = false;
    public static bool standardMode = false;
    public static float forcevectorscale = 0.2f;
    public static bool presetsEnable = true;
    static bool isBasicLoaded = false;
    static bool isProLoaded = false;
    static bool isEnterpriseLoaded = false;
    /// <summary>
    /// This is true once the selected tier has downloaded, so that configData is set.
    /// </summary>
    public static bool isConfigLoaded
    {
        get
        {
            return currentConfig == CONFIG_ENTERPRISE ? isEnterpriseLoaded : currentConfig == CONFIG_PRO ? isProLoaded : isBasicLoaded;
        }
    }

    /// <summary>
    /// Account type 0 counts as pro whatever tier is selected.
    /// </summary>
    public static bool IsPro
    {
        get
        {
            return currentConfig == CONFIG_PRO || DroneSettings.accountType == 0;
        }
    }

    public static bool IsEnterPrize
    {
        get
        {
            // Depends only on the account type, not on currentConfig.
            return DroneSettings.accountType == 0;
        }
    }

    static string proJsonData;
    static string basicJsonData;
    static string enterpriseJsonData;
    public static bool init = false;
    /// <summary>
    /// Clears only the loaded flags. Cached texts and configData stay, but ChangeConfig will not
    /// apply them again until Load sets the flags.
    /// </summary>
    public static void Reset()
    {
        isBasicLoaded = false;
        isProLoaded = false;
        isEnterpriseLoaded = false;
    }

    /// <summary>
    /// Because this is async void, callers cannot await it and instead watch init. The downloads
    /// run one after another: enterprise, then basic, then pro.
    /// </summary>
    public static async void Load()
    {

        // The tier saved by ChangeConfig, or basic on the first run.
        currentConfig = PlayerPrefs.GetInt("config", CONFIG_BASIC);
        
        using (UnityWebRequest www = UnityWebRequest.Get(configurlEnterprise))
        {
            await www.SendWebRequest();

            // A failed request leaves this tier's text null and its flag false, so ChangeConfig
            // will not apply it until a later Load succeeds.
            if (www.result == UnityWebRequest.Result.Success)
            {
                enterpriseJsonData = www.downloadHandler.text;
                if (currentConfig == CONFIG_ENTERPRISE)
                {
                    LoadCurrentConfig(enterpriseJsonData);
                }
                isEnterpriseLoaded = true;
            }
        }

        using (UnityWebRequest www = UnityWebRequest.Get(configurl))
        {
            await www.SendWebRequest();

            if (www.result == UnityWebRequest.Result.Success)
            {

                basicJsonData = www.downloadHandler.text;
                if (currentConfig == CONFIG_BASIC)
                {
                    LoadCurrentConfig(basicJsonData);
                }

                isBasicLoaded = true;

            }
        }

        {
            using (UnityWebRequest www = UnityWebRequest.Get(configurlPro))
            {
                await www.SendWebRequest();

                if (www.result == UnityWebRequest.Result.Success)
                {
                    proJsonData = www.downloadHandler.text;
                    if (currentConfig == CONFIG_PRO)
                    {
                        LoadCurrentConfig(proJsonData);
                    }
                    isProLoaded = true;
                }
            }
        }
        // Set even when some or all downloads failed. Check isConfigLoaded for the current tier
        // instead.
        init = true;
    }

   
    public static void ChangeConfig(int newConfig)
    {
        Debug.Log("config changes " + newConfig);
        // Selecting the tier already in use does nothing, not even a save.
        if (currentConfig != newConfig)
        {
            currentConfig = newConfig;
            // A tier not downloaded yet has only its id changed and saved. Its data is applied by
            // Load's download.
            if(isConfigLoaded)
            {
                // Enterprise and pro have their own data. Any other value falls back to basic.
                if (currentConfig == CONFIG_ENTERPRISE)
                {
                    LoadCurrentConfig(enterpriseJsonData);
                }
                else if (currentConfig == CONFIG_PRO)
                {
                    LoadCurrentConfig(proJsonData);
                }
                else
                {
                    LoadCurrentConfig(basicJsonData);
                }
            }
            
            PlayerPrefs.SetInt("config", currentConfig);         
            PlayerPrefs.Save();
        }

    }

    /// <summary>
    /// Parses the text into configData and copies known fields into the static settings. Only
    /// standardMode is reset first. presetsEnable, forcevectorscale, the stick and XR flags and the
    /// video details keep their earlier values when their fields are missing.
    /// </summary>
    static void LoadCurrentConfig(string jsonData)
    {
            configData = new JSONObject(jsonData, -2, false, false);

            standardMode = false;
            if (configData.HasField("mode"))
            {
                if (configData["mode"].str == "standard")
                {
                    standardMode = true;
                }
            }

            if(configData.HasField("presets"))
            {
                presetsEnable = configData["presets"].b;
            }

            // Scans every cockpit entry. If more than one has the key controls, the last one wins.
            for (int i = 0; i < configData["cockpit"].Count; i++)
            {
                if (configData["cockpit"][i]["key"].str == "controls")
                {
                    JSONObject controls = configData["cockpit"][i];
                    leftStick = controls["leftstick"].b;
                    rightStick = controls["rightstick"].b;
                    xrController = controls["xrcontroller"].b;
                    xrHead = controls["xrhead"].b;
                }
            }

            if (configData.HasField("forcevectorscale"))
            {
                forcevectorscale = configData["forcevectorscale"].n;
            }

            // Video quality 0, 1 and 2 pick high, medium and low. Any other value leaves the video
            // settings as they were.
            if (configData.HasField("videodetails"))
            {
                //high, medium, low
                switch (LocalDataStore.Instance.videoQuality)
                {
                    case 0:

                        LoadVideoDetails("high");
                        break;
                    case 1:

                        LoadVideoDetails("medium");
                        break;
                    case 2:

                        LoadVideoDetails("low");
                        break;
                }
                 
            }
    }

    /// <summary>
    /// Width and height are truncated to int, so 1279.9 becomes 1279. The four FOV values are
    /// copied as they are.
    /// </summary>
    static void LoadVideoDetails(string quality)
    {
        DroneSettings.videoPartWidth = (int)configData["videodetails"][quality]["width"].n;
        DroneSettings.videoPartHeight = (int)configData["videodetails"][quality]["height"].n;
        DroneSettings.hFOV = configData["videodetails"][quality]["fovh"].n;
        DroneSettings.vFOV = configData["videodetails"][quality]["fovv"].n;
        DroneSettings.hFOVZoom = configData["videodetails"][quality]["fovhzoom"].n;
        DroneSettings.vFOVZoom = configData["videodetails"][quality]["fovvzoom"].n;
    }

    /// <summary>
    /// Returns the elements of the first cockpit entry keyed left, or null if there is none.
    /// GetRightPanel and GetSettings below work the same way.
    /// </summary>
    public static JSONObject GetLeftPanel()
    {
        for (int i = 0; i < configData["cockpit"].Count; i++)
        {
            if (configData["cockpit"][i]["key"].str == "left")
            {
                return configData["cockpit"][i]["elements"];
            }
        }

        return null;
    }

    public static JSONObject GetRightPanel()
    {
        for (int i = 0; i < configData["cockpit"].Count; i++)
        {
            if (configData["cockpit"][i]["key"].str == "right")
            {
                return configData["cockpit"][i]["elements"];
            }
        }

        return null;
    }

    public static JSONObject GetSettings()
    {
        for (int i = 0; i < configData["cockpit"].Count; i++)
        {
            if (configData["cockpit"][i]["key"].str == "settings")
            {
                return configData["cockpit"][i]["elements"];
            }
        }

        return null;
    }
}
