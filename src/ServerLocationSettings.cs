/*
 * Process-wide singleton that fetches the video server list and the automatic video server choice
 * over HTTP. Load starts both requests without waiting, so they can finish in either order. A
 * successful list is kept in serversData and announced through OnServersDataLoad, while the
 * automatic choice writes DroneSettings.videoServer directly.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;

public class ServerLocationSettings
{
    public static readonly ServerLocationSettings instance = new ServerLocationSettings();
    public static event System.Action OnServersDataLoad = () => { };
    public JSONObject serversData = null;
    /// <summary>
    /// Counts list failures over the instance's whole life and is never reset: the first two
    /// failures trigger a retry and later ones do not.
    /// </summary>
    int count = 0;
    private ServerLocationSettings() { }

    public static ServerLocationSettings Instance
    {
        get
        {
            return instance;
        }
    }

    public void Load()
    {
        Debug.Log("load server");
        LoadServers();
        LoadAutoLocationVideo();
    }

    async void LoadServers()
    {


        string url = DroneSettings.urlLocationServer;
        // Selecting a private server swaps the fixed URL for an endpoint on the base URL.
        if (ServerSettingsPopup.privateServerSelected == 1)
        {
            url = DroneSettings.baseUrl + "admin/apisessions.php?action=getServersLocation";
        }

        // Create a GET request
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            // Send the request and wait for the response
            await webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                count++;
                Debug.Log("servers" + webRequest.error);
                if (count < 3)
                {
                    LoadServers();
                }
            }
            else
            {
                JSONObject data = new JSONObject(webRequest.downloadHandler.text);
                // The body must carry success equal to 1; anything else is logged and leaves
                // serversData and the listeners untouched.
                if ((int)data["success"].n == 1)
                {
                    serversData = data;
                    OnServersDataLoad();
                }
                else
                {
                    Debug.Log("Error ");
                }
            }
        }

    }

    async void LoadAutoLocationVideo()
    {

        string url = DroneSettings.urlAutoServer;
        if (ServerSettingsPopup.privateServerSelected == 1)
        {
            url = DroneSettings.baseUrl + "ipcheck.php";
        }

        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            // Send the request and wait for the response
            await webRequest.SendWebRequest();

            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debug.Log("servers" + webRequest.error);
            }
            else
            {
                JSONObject data = new JSONObject(webRequest.downloadHandler.text);
                if ((int)data["success"].n == 1)
                {
                    // This request is not retried; on failure videoServer keeps its earlier value.
                    DroneSettings.videoServer = data["ip"].str;
                }
                else
                {
                    Debug.Log("Error " + data["error"].str);
                }
            }
        }

    }
}
