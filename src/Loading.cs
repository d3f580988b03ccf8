using System.Collections;
using System.Collections.Generic;
using Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Android;
using UnityEngine.InputSystem;

public class Loading : MonoBehaviour
{
    [SerializeField]
    GameObject logoObject;
    [SerializeField]
    GameObject permissionObject;
    [SerializeField]
    GameObject turnOnObject;
    [SerializeField]
    GameObject continueObject;

    [SerializeField]
    GameObject cameraChecked;
    [SerializeField]
    GameObject locationChecked;
    [SerializeField]
    GameObject micChecked;
    [SerializeField]
    AndroidPermissionSettings androidSettingsDialog;
    [SerializeField]
    GameObject settingsPopup;

    [SerializeField]
    GameObject TC_PrivacypolicyWindow;

    [SerializeField]
    GameObject xrselectionWindow;


    [SerializeField]
    Toggle arToggle;
    [SerializeField]
    Toggle vrToggle;

    string privacypolicyTag = "pv";
    string xrSelectionTag = "xr";

    /// <summary>
    /// Read from PlayerPrefs in Start; tc is 1 once the terms are accepted, and xr is 0 while no XR
    /// mode has been chosen.
    /// </summary>
    int tc;
    int xr;

    public bool enableARCheck;

    bool permisionChecked = true;
    public static float timeStamp;
    // Start is called before the first frame update
    void Start()
    {
        

        timeStamp = Time.time;
        LocalDataStore.Instance.Load();
        TC_PrivacypolicyWindow.SetActive(false);

        tc = PlayerPrefs.GetInt(privacypolicyTag, 0);
        xr = PlayerPrefs.GetInt(xrSelectionTag, 0);
        xr = 1;
        StartCoroutine(StartUpDealy());
    }

    private IEnumerator StartUpDealy()
    {
        yield return new WaitForSeconds(2);
        if (logoObject != null)
        {
            logoObject.SetActive(false);
        }
        // Only users who have not accepted see the terms window; for those who have, the XR
        // selection window also needs enableARCheck and an xr of 0.
        if(tc==1)
        {
            TC_PrivacypolicyWindow.SetActive(false);
            if (enableARCheck && xr == 0 && xrselectionWindow!=null)
            {
                xrselectionWindow.SetActive(true);
            }
        }else
        {
            TC_PrivacypolicyWindow.SetActive(true);
            if(xrselectionWindow!=null)
            {
                xrselectionWindow.SetActive(false);
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        if(Keyboard.current != null && Keyboard.current.iKey.wasPressedThisFrame)
        {
            settingsPopup.SetActive(true);
        }
        if (settingsPopup.activeSelf)
        {
            return;
        }

        // Example: with tc 1, xr 1 and the flag true, a Start 1.5 seconds ago still waits, while
        // at 2.1 seconds LoadNext runs.
        if (tc==1 && xr!=0 && permisionChecked)
        {
            if (Time.time - timeStamp > 2)
            {
                LoadNext();
            }
        }
    }

    public void AgreeAndContinue()
    {
        TC_PrivacypolicyWindow.SetActive(false);
        // Saved at once so a later launch reads tc as 1 in Start and skips the window.
        PlayerPrefs.SetInt(privacypolicyTag,1);
        PlayerPrefs.Save();
        tc = 1;

        if(enableARCheck && xrselectionWindow!=null)
        {
            xrselectionWindow.SetActive(true);
        }
    }

    public void NotAgreeAndExit()
    {
        Application.Quit();
    }

    private void onARToggleChanged()
    {
    }

    private void onVRToggleChanged()
    {
    }

    public void ContinueClicked()
    {
        Debug.Log("Contiue is cliecked" + tc + " " + xr + " " + permisionChecked);
        
    }

    public static void LoadNext()
    {
        if (ServerSettingsPopup.privateServerSelected == 1)
        {
            DroneSettings.host = ServerSettingsPopup.serverip;
            DroneSettings.baseUrl = "http://" + ServerSettingsPopup.serverip + "/";
        }
        ServerLocationSettings.Instance.Load();
        SceneManager.LoadScene("LoadingScene");
    }
}
