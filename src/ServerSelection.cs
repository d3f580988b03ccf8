/*
 * Fills a TMP_Dropdown with the locations of the loaded video servers and preselects the one whose
 * domain matches DroneSettings.videoServer, copying that server's thresholds into the statics.
 * OnValueChanged writes the picked domain and its thresholds back.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ServerSelection : MonoBehaviour
{
    TMP_Dropdown dropdown = null;
    public static int thresholdNormal = 10;
    public static int thresholdLow = 5;
    // Start is called before the first frame update
    void Start()
    {
        ServerLocationSettings.OnServersDataLoad += OnDataLoad;
        // Called once directly so that data loaded before this object started still fills the
        // list; it returns early while serversData is null.
        OnDataLoad();
    }
    private void OnDestroy()
    {
        ServerLocationSettings.OnServersDataLoad -= OnDataLoad;
    }
    void OnDataLoad()
    {
        if(ServerLocationSettings.instance.serversData==null)
        {
            return;
        }
        JSONObject listServers = ServerLocationSettings.instance.serversData["info"]["video_servers"];
        List<string> options = new List<string>(listServers.Count);
        int select = 0;
        for (int i = 0; i < listServers.Count; i++)
        {
            string domain = listServers[i]["domain"].str;
            options.Add(listServers[i]["location"].str);
            // select is set before the thresholds are read, so a matching entry without them is
            // still selected while the thresholds keep their earlier values; with no match, select
            // stays 0.
            try
            {
                if (DroneSettings.videoServer == domain)
                {
                    select = i;
                    thresholdNormal = (int)listServers[i]["threshold"]["normal"].n;
                    thresholdLow = (int)listServers[i]["threshold"]["low"].n;
                }
            }
            catch (System.Exception)
            {

            }
        }
        // The component is looked up only while this behaviour is enabled; otherwise the options
        // are built but not shown.
        if(!dropdown&&enabled)
        {
            dropdown= GetComponent<TMP_Dropdown>();
        }
        if (dropdown)
        {
            dropdown.ClearOptions();
            dropdown.AddOptions(options);
            dropdown.value = select;
        }
    }
    public void OnValueChanged(int value)
    {
        DroneSettings.videoServer = ServerLocationSettings.instance.serversData["info"]["video_servers"][value]["domain"].str;
        // An entry without thresholds keeps the earlier ones, as OnDataLoad does.
        if (!ServerLocationSettings.instance.serversData["info"]["video_servers"][value].HasField("threshold"))
        {
            return;
        }
        thresholdNormal = (int)ServerLocationSettings.instance.serversData["info"]["video_servers"][value]["threshold"]["normal"].n;
        thresholdLow = (int)ServerLocationSettings.instance.serversData["info"]["video_servers"][value]["threshold"]["low"].n;
    }
}
