/*
 * Rates this machine on four indicators. On Awake it finds the ResourceCanvas child and colours
 * the CPU, GPU and memory indicators green, yellow or red from SystemInfo, leaving bandwidth gray.
 * StartBandwidthTest runs LoadImage, which fetches a JSON asset descriptor once, downloads the
 * asset, times it and turns the size into a Mbps figure. The result sets the bandwidth colour,
 * raises onBandwidthTest, and saves DroneSettings.videoQuality to PlayerPrefs. While the test runs
 * only Cancel is shown, and CancelTest stops the coroutine and restores Start and Done.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

public class ResourceCheck : MonoBehaviour
{
   
    public Color green = Color.green;
    public Color yellow = Color.yellow;
    public Color red = Color.red;
    public Color gray = Color.gray;
 
    private GameObject resourceWinow;
    public Image cpuCheckImage;
    public Image gpuCheckImage;
    public Image memoryCheckImage;
    public Image bandwidthCheckImage;
    public TMP_Text bandwidthText;
  
    public GameObject startButton;
    public GameObject cancelButton;
    public GameObject DoneButton;
    public GameObject bandwidthLoading;
    
    static bool firstCheck;
    /// <summary>
    /// Stays 0 until the descriptor loads; then it is the descriptor's size times 8 over 1000,
    /// which LoadImage divides by seconds to show as Mbps.
    /// </summary>
    private float downloadSize = 0;

    public static event Action<int> onBandwidthTest = (int a) => { };


    /// <summary>
    /// Filled by the first successful descriptor request; urlLoaded then stops later runs from
    /// requesting it again.
    /// </summary>
    private string assetFileName = "";
    private string assetUrl= "";
    bool urlLoaded = false;

    private void Awake()
    {
        resourceWinow = transform.Find("ResourceCanvas").gameObject;
        // The hardware checks run as soon as the object loads; only bandwidth waits for the Start
        // button.
        StartTest();
        
    }

    public void OpenResoureCheck()
    {
        resourceWinow.SetActive(true);
    }

    public void CloseResourceCheck()
    {
        resourceWinow.SetActive(false);
    }

    public void CancelTest()
    {
        StopAllCoroutines();
        EnableStart();
        bandwidthLoading.SetActive(false);
    }

    void EnableStart()
    {
        DoneButton.SetActive(true);
        startButton.SetActive(true);
        cancelButton.SetActive(false);
    }

    void DisableStart()
    {
        DoneButton.SetActive(false);
        startButton.SetActive(false);
        cancelButton.SetActive(true);
    }

    public void StartTest()
    {
        cpuCheckImage.color = gray;
        gpuCheckImage.color = gray;
        memoryCheckImage.color = gray;
        bandwidthCheckImage.color = gray;

        
        

        // Cores and clock speed (MHz) each count: both met is green, one met is yellow, neither is
        // red. Example: 4 cores at 2400 MHz is yellow.
        if (SystemInfo.processorCount >= 2)
        {
            if (SystemInfo.processorFrequency > 2500)
            {
                cpuCheckImage.color = green;
            }
            else
            {
                cpuCheckImage.color = yellow;
            }
        }
        else
        {
            if (SystemInfo.processorFrequency > 2500)
            {
                cpuCheckImage.color = yellow;
            }
            else
            {
                cpuCheckImage.color = red;
            }
        }



        // Shader level 40 with 2000 MB of video memory is green, level 30 with 1000 MB is yellow,
        // and anything less is red. Example: level 45 with 1500 MB is yellow.
        if (SystemInfo.graphicsShaderLevel >= 40 && SystemInfo.graphicsMemorySize >=2000)
        {
            gpuCheckImage.color = green;
        }else if(SystemInfo.graphicsShaderLevel >= 30 && SystemInfo.graphicsMemorySize >= 1000)
        {
            gpuCheckImage.color = yellow;
        }
        else
        {
            gpuCheckImage.color = red;
        }

        // System memory in MB: 8000 or more is green, 3000 or more is yellow, and less is red.
        // Example: 4096 is yellow.
        if (SystemInfo.systemMemorySize >= 8000)
        {
            memoryCheckImage.color = green;
        }
        else if(SystemInfo.systemMemorySize >= 3000)
        {
            memoryCheckImage.color = yellow;
        }
        else
        {
            memoryCheckImage.color = red;
        }
        
    }

    /// <summary>
    /// The Start button: the bandwidth part, with Cancel shown until it ends.
    /// </summary>
    public void StartBandwidthTest()
    {
        DisableStart();
        bandwidthLoading.SetActive(true);
        StartCoroutine(LoadImage());
    }
    IEnumerator LoadImage()
    {

        bool lowStream = false;
        // A "--lowstream" argument anywhere on the command line skips the download and fixes the
        // quality at 2.
        string[] arguments = Environment.GetCommandLineArgs();
        if (arguments != null)
        {
            for (int i = 0; i < arguments.Length; ++i)
            {
                if (arguments[i] == "--lowstream")
                {
                    lowStream = true;
                }
            }
        }
        // A failed request leaves urlLoaded false, so the next run tries again. A private server
        // selection of 1 points the request at DroneSettings.baseUrl instead.
        if (!urlLoaded)
        {
            string descriptorUrl = "https://admin.dronerace.example/admin/apisessions.php?action=download_assets";
            if (ServerSettingsPopup.privateServerSelected == 1)
            {
                descriptorUrl = DroneSettings.baseUrl + "admin/apisessions.php?action=download_assets";
            }
            using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(descriptorUrl))
            {
                yield return uwr.SendWebRequest();
                
                if (uwr.result != UnityWebRequest.Result.ConnectionError && uwr.result != UnityWebRequest.Result.ProtocolError)
                {
                    JSONObject descriptor = new JSONObject(uwr.downloadHandler.text);

                    // The leading slash lets the filename be appended directly to a server host
                    // below.
                    assetFileName = '/'+descriptor["asset_filename"].str;
                    assetUrl = descriptor["asset_url"].str;
                    int assetSize = 0;
                    // A missing or non-numeric size leaves assetSize at 0. The division is in integers, so
                    // 12345 gives 98760 / 1000 = 98.
                    int.TryParse("" + descriptor["asset_size"].str, out assetSize);
                    downloadSize = (assetSize * 8) / (1000);
                    urlLoaded = true;
                }
            }


        }
        

        if (lowStream)
        {
               
                // Low-stream mode waits one frame and downloads nothing.
                DroneSettings.videoQuality = 2;
                yield return new WaitForEndOfFrame();

        }
        else
        if (urlLoaded)
        {
            
            

            // Later rules win: the descriptor URL is replaced by the video server plus filename
            // when one is set, and both are replaced by a fixed image on baseUrl when a private
            // server is selected.
            string url = assetUrl;
            if(!string.IsNullOrEmpty(DroneSettings.videoServer))
            {
                url = "http://"+DroneSettings.videoServer + assetFileName;
            }

            if (ServerSettingsPopup.privateServerSelected == 1)
            {
                url = DroneSettings.baseUrl + "data/image_10mb.png";
            }

            bandwidthText.text = "";
            // Time.time is taken before the request and read in the frame it finishes, so
            // connection setup counts toward the measured time.
            float loadStartTime = Time.time;
            using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
            {
                yield return uwr.SendWebRequest();

                // A failed download is red and sets quality 3 without raising onBandwidthTest.
                if (uwr.result != UnityWebRequest.Result.Success)
                {
                    bandwidthCheckImage.color = red;
                    DroneSettings.videoQuality = 3;
                    Debug.Log(uwr.error);
                }
                else
                {
                    DownloadHandlerTexture.GetContent(uwr);
                    float loadingTimeNeeded = Time.time - loadStartTime;
                    // Example: a downloadSize of 98 over 4 seconds gives 24.5, truncated to 24 and
                    // shown as "24Mbps".
                    int downloadSpeed = (int)(downloadSize / (loadingTimeNeeded));

                    bandwidthText.text = downloadSpeed.ToString() + "Mbps";
                    int testResult = 0;
                    // Meeting thresholdNormal is green (0), exceeding thresholdLow is yellow (1),
                    // and anything else is red (2).
                    if (downloadSpeed >= ServerSelection.thresholdNormal)
                    {
                        bandwidthCheckImage.color = green;
                        testResult = 0;
                    }
                    else if (downloadSpeed > ServerSelection.thresholdLow)
                    {

                        bandwidthCheckImage.color = yellow;
                        testResult = 1;
                    }
                    else
                    {
                        bandwidthCheckImage.color = red;
                        testResult = 2;
                    }

                    if (onBandwidthTest != null)
                        onBandwidthTest(testResult);
                }
            }
               // Runs after success or failure and saves the current video quality under
               // "VideoQuality", the key LocalDataStore reads.
               EnableStart();
               bandwidthLoading.SetActive(false);
                          
               PlayerPrefs.SetInt("VideoQuality", DroneSettings.videoQuality);
               PlayerPrefs.Save();
        }
    }
}
