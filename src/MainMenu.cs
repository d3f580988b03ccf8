/*
 * Gates the menu behind a server version check, which retries every five seconds on request
 * errors. Once the check passes, it opens the resource check and the main menu. Three entry paths
 * store their session details in the static DroneSettings and end in StartSession. Code entry and
 * replay both go through GetData's appointment request. Join crew makes its own request.
 * Command-line arguments can supply a passcode and password or mute all sound at startup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using TMPro;
using System;
using UnityEngine.EventSystems;
using UnityEngine.XR;
using UnityEngine.XR.ARFoundation;
using Unity.WebRTC;

#pragma warning disable 0414

public class MainMenu : MonoBehaviour
{
    public GameObject EnterCodeObject;

    public GameObject mainmenuObject;
    
    MainmenuState state = MainmenuState.VersionCheck;

    public GameObject versionCheckObject;

    public GameObject simulatorMenuObject;
    public GameObject loadingMenuObject;

    public RalveLixSettings settings;
    public Text connectingStatus;
    public string passcode = "";

    public GameObject loadingObject;
    public Text loadingText;

    public GameObject passcodeKeyboard;

    /// <summary>
    /// Set only when VersionCheck succeeds. OnSubmitClicked does nothing until then.
    /// </summary>
    bool _versionMatch;
    public TMP_InputField passcodeInput;
    public TMP_InputField passwordInput;

    public Button JoinCrew;
    public GameObject SimulatorButton;
    public GameObject replayButton;
    public GameObject cheatDot;
    public GameObject crewWelocme;
    public GameObject crewWelocme2D;

    public GameObject basicWelocme;

    int cheatCount=0;
    float cheatTimeStamp=0;

    void Awake()
    {
        JoinCrew.interactable = true;

        Application.runInBackground = true;

        Application.targetFrameRate = 90;

        // The main menu and keyboard start hidden, and VersionCheck reveals the main menu once the
        // server accepts this build.
        mainmenuObject.SetActive(false);
        passcodeKeyboard.SetActive(false);

        CheckSimulatorButton();
        replayButton.SetActive(false);

    }
    // Use this for initialization
    void Start()
    {
        DroneSettings.platformType = 0;


        StartCoroutine(VersionCheck());

        // Scans the arguments in order. --passcode consumes the next two entries as code and
        // password, and --mute silences audio.
        string[] arguments = Environment.GetCommandLineArgs();
        if (arguments != null)
        {
            for (int i = 0; i < arguments.Length; i++)
            {
                if (arguments[i] == "--passcode")
                {
                    // Both values must exist. For ["app", "--passcode", "A1", "pw"], i is 1 and 3
                    // < 4 passes, while a missing password makes the condition fail and the flag
                    // is ignored.
                    if (i + 2 < arguments.Length)
                    {
                        passcodeKeyboard.SetActive(false);
                        loadingObject.SetActive(true);
                        // Starts the appointment request at once, alongside VersionCheck, without
                        // the _versionMatch check that OnSubmitClicked applies.
                        StartCoroutine(GetData(arguments[i + 1], arguments[i + 2]));
                    }
                }
                else if (arguments[i] == "--mute")
                {
                    Debug.Log("mute");
                    // Zeroes the shared master volume and mutes through SoundManager.instance,
                    // which must already exist here.
                    SoundVolumeUpdater.masterVolume = 0;
                    SoundManager.instance.SetMasterVolume(0);
                    SoundManager.instance.SetMute();
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Return submits only when both fields are filled.
        if (passcodeInput.text != "" && passwordInput.text != "" )
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                OnSubmitClicked();
            }
        }
    }
    /// <summary>
    /// Each tap less than one second after the previous tap raises cheatCount. Once the count
    /// exceeds 5, the simulator is enabled and its button shown.
    /// </summary>
    public void CheatButtonCliecked()
    {
        if(Time.time - cheatTimeStamp < 1)
        {
            cheatCount++;
            if(cheatCount>5)
            {
                cheatDot.SetActive(true);
                DroneSettings.isSimulatorEnabled = true;
                CheckSimulatorButton();
            }
        }
        cheatTimeStamp = Time.time;
    }

    void ChangeStateToMainMenu()
    {
        state = MainmenuState.MainMenu;
        mainmenuObject.SetActive(true);
    }
    void CheckSimulatorButton()
    {
        if (DroneSettings.isSimulatorEnabled)
        {
            if (SimulatorButton != null)
            {
                SimulatorButton.SetActive(true);
            }
        }
        else
        {
            if (SimulatorButton != null)
            {
                SimulatorButton.SetActive(false);
            }
        }
    }
    IEnumerator VersionCheck()
    {
        versionCheckObject.SetActive(true);
        connectingStatus.text = "Checking for Update";
        string platform = "pcpilot";
        platform = "mac";
        int buildId = settings.buildId;

        // Sends the platform tag, settings.buildId, the application version and the current time
        // to the second, so each request URL differs.
        string url = DroneSettings.GetUrl("VersionCheck", platform + "&buildNo=" + buildId.ToString() + "&" + Application.version+"&t="+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));

        Debug.Log("versioncheck " + url);
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();
            // On a request error, a dot is added to the status text and a fresh check starts after
            // five seconds. Repeated failures keep adding dots.
            if (uwr.isHttpError || uwr.isNetworkError)
            {
                connectingStatus.text += ".";
                yield return new WaitForSeconds(5);
                StartCoroutine(VersionCheck());
            }
            else
            {
                var json = new JSONObject(uwr.downloadHandler.text);
                // Flag 1 means the server rejected this build: its message stays on the version
                // screen and the main menu never opens. Any other flag counts as a match.
                if (json["flag"].n == 1)
                {
                    connectingStatus.text = json["msg"].str;
                }
                else
                {

                    connectingStatus.text = "";
                    _versionMatch = true;
                    ResourceTestClicked();
                    ChangeStateToMainMenu();
                    versionCheckObject.SetActive(false);
                }
            }
        }
    }

    public void LoadingMenuBackClicked()
    {
        loadingMenuObject.SetActive(false);

        EnableMainmenu();
    }


    public void OnSubmitClicked()
    {
        if (_versionMatch)
        {
            passcodeKeyboard.SetActive(false);
            loadingObject.SetActive(true);
            connectingStatus.text = "CONNECTING..";
            // Reads the raw text from both fields. GetData stores them in DroneSettings again
            // before sending.
            string code = passcodeInput.text;
            string password = passwordInput.text;
            DroneSettings.passcodeStr = code;
            StartCoroutine(GetData(code, password));
        }
    }

    public void OnBasicNextClicked()
    {
        StartSession();
        basicWelocme.SetActive(false);
    }
    void StartSession()
    {
        GameStateManager.instace.ChangeToWaitingScreen();
    }
    /// <summary>
    /// Requests the appointment for a passcode and password and reacts to the result. Status 1
    /// fills the session id, session key, branding and chat identifiers in DroneSettings and starts
    /// the session. Status 2 or a request error restores the keyboard with a message.
    /// </summary>
    IEnumerator GetData(string passcode, string password)
    {
        DroneSettings.passcodeStr = passcode;
        DroneSettings.passwordStr = password;

        // Escapes both values, so characters such as & or spaces in a code cannot split the query
        // string.
        string url = DroneSettings.GetUrl("Appointment", Uri.EscapeDataString(passcode) + "&pwd=" + Uri.EscapeDataString(password));
        Debug.Log("passcodeapi request");

        using WWW myWWW = new WWW(url);

        yield return myWWW;

        if (string.IsNullOrEmpty(myWWW.error))
        {
            string myWWWText = myWWW.text;
            var json = new JSONObject(myWWWText);
            Debug.Log(myWWWText);

            // Any status other than 1 or 2 leaves the loading view up and the keyboard hidden.
            int status = (int)json["status"].n;

            if (status == 2) //wrong
            {
                connectingStatus.text = json["msg"].str;
                passcodeKeyboard.SetActive(true);
                loadingObject.SetActive(false);
            }
            else if (status == 1) //right
            {
                DroneSettings.session_id = (int)json["session_id"].n;
                // Stored already prefixed as a query-string fragment.
                DroneSettings.session_api_key = "&sessionkey=" + json["session_api_key"].str;
                int startIn = (int)json["session_start_staus"].n;

                // The flag arrives as a string and is compared with "1". Otherwise the logo path
                // and texture are cleared, so no logo from a previous session remains.
                if (json["brand_logo_show"].str == "1")
                {
                    BrandingManager.brand_logo_img = json["brand_logo_img"].str;
                    BrandingManager.Load();
                }
                else
                {
                    BrandingManager.brand_logo_img = "";
                    BrandingManager.texture = null;
                }

                DroneSettings.sendbird_user_id = json["sendbird_user_id"].str;
                DroneSettings.sendbird_channel = json["sendbird_channel"].str;

                StartSession();
            }
        }
        else
        {
            // Shows the request error text and returns to the keyboard so the code can be entered
            // again.
            Debug.Log(myWWW.error);

            connectingStatus.text = myWWW.error;
            passcodeKeyboard.SetActive(true);
            loadingObject.SetActive(false);
        }
    }

	/// <summary>
	/// Asks the server for a replay. Success 1 passes the returned flight id and passcode to
	/// ReplayProcess1, and anything else, including a request error, goes to ReplayError.
	/// </summary>
	IEnumerator ReplayProcess()
    {
        connectingStatus.text = "Connecting..";
        string url = DroneSettings.GetUrl("Replaycode", "");

        Debug.Log("replay " + url);

        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {       
            yield return uwr.SendWebRequest();
            if (uwr.isHttpError || uwr.isNetworkError)
            {
                Debug.Log("Error");
                StartCoroutine(ReplayError());
            }
            else
            {

                var json = new JSONObject(uwr.downloadHandler.text);
                int success = (int)json["success"].n;
                Debug.Log("success " + success);
                if (success == 1)
                {
                    Debug.Log("replay flight id" + json["flightID"].str + "   " + json["passcode"].str);
                    StartCoroutine(ReplayProcess1(json["flightID"].str, json["passcode"].str));
                }
                else
                {
                    StartCoroutine(ReplayError());
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// Shows the message for two seconds, then returns to the main menu.
    /// </summary>
    IEnumerator ReplayError()
    {
        connectingStatus.text = "No replay available currently, try again later";
        yield return new WaitForSeconds(2);
        EnableMainmenu();
    }

	IEnumerator ReplayProcess1(string flightId,string code)
    {
        connectingStatus.text = "Connecting..";
        // When flightID is not a number, TryParse leaves replayFlightId at 0 and the replay still
        // proceeds.
        Int32.TryParse(flightId, out DroneSettings.replayFlightId);

        // Joins through the same GetData path as a typed code, using a fixed password literal.
        StartCoroutine(GetData(code,"REPLAY_PASSWORD"));


            yield return new WaitForEndOfFrame();
    }
    public void ReplayStartClicked()
    {
        mainmenuObject.SetActive(false);
        StartCoroutine(ReplayProcess());

        var tempDict = new Dictionary<string, object>();
        AnalyticsManager.SendCustomEvent("replayStart");

    }

    public void SimulatorStartClicked()
    {
        mainmenuObject.SetActive(false);
        simulatorMenuObject.SetActive(true);
    }
    
    public void JoinCrewClicked()
    {
        mainmenuObject.SetActive(false);

        // The first click on a device only shows the 2D welcome and records the flag. The join
        // request starts on later clicks, once the saved value is 1.
        if (PlayerPrefs.GetInt("creWelcome", 0) == 0)
        {
            crewWelocme2D.SetActive(true);
            PlayerPrefs.SetInt("creWelcome", 1);
            PlayerPrefs.Save();
        }
        else
        {
            crewWelocme2D.SetActive(false);
            crewWelocme.SetActive(false);
            StartCoroutine(JoinCrewProcess());
        }
    }

    public void EnterCodeClicked()
    {
        connectingStatus.text = "";
        EnterCodeObject.SetActive(true);
        mainmenuObject.SetActive(false);
    }


    /// <summary>
    /// Hides the code entry and simulator panels along with showing the main menu, so any of those
    /// screens can return here.
    /// </summary>
    public void EnableMainmenu()
    {
        EnterCodeObject.SetActive(false);
        mainmenuObject.SetActive(true);
        simulatorMenuObject.SetActive(false);
    }
    public void ResourceTestClicked()
    {
        // Uses the first active ResourceCheck found in the scene. VersionCheck opens it on a
        // successful check.
        FindObjectOfType<ResourceCheck>().OpenResoureCheck();
    }
    public void ResourceTestDoneClicked()
    { 
        FindObjectOfType<ResourceCheck>().CloseResourceCheck();
    }

    public void OnExitClicked()
    {
        SoundManager.instance.PlayButtonClick();
        Application.Quit();
    }

    /// <summary>
    /// Requests a crew seat. Results 3 to 6 each put a message on the loading menu, and any other
    /// result turns on push-to-talk and starts the session.
    /// </summary>
    IEnumerator JoinCrewProcess()
    {
        connectingStatus.text = "Connecting..";

        string url = DroneSettings.GetUrl("Joincrew", "");

        

        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();
            // A request error shows its text on the loading menu, whose back button returns to the
            // main menu.
            if (uwr.isHttpError || uwr.isNetworkError)
            {
                Debug.Log("Error");
                connectingStatus.text = uwr.error;
                loadingMenuObject.SetActive(true);
            }
            else
            {

                var json = new JSONObject(uwr.downloadHandler.text);
                int result = (int)json["result"].n;
                Debug.Log("result " + json.ToString());
                if (result == 3)
                {
                    connectingStatus.text = "Check schedule for next session ";
                    loadingMenuObject.SetActive(true);
                }
                else if (result == 4)
                {
                    connectingStatus.text = "Session is full, please try again later. ";
                    loadingMenuObject.SetActive(true);
                }
                else if (result == 5)
                {

                    connectingStatus.text = "Connecting Error";
                    loadingMenuObject.SetActive(true);
                }
                else if (result == 6)
                {
                    connectingStatus.text = json["msg"].str;
                    loadingMenuObject.SetActive(true);
                }
                else
                {
                    DroneSettings.isPushToTalk = true;
                    StartSession();
                }

            }
        }
        yield return null;
    }

    /// <summary>
    /// Marks the drone type as simulator before starting the same session flow as the other entry
    /// paths.
    /// </summary>
    public void StartSimulator(JSONObject data)
    {
        DroneSettings.droneType = (int)DroneType.SIMULATOR;
        StartSession();
    }
    enum MainmenuState
    {
        VersionCheck,
        MainMenu,
        CodeEntrty,
        JoinCrew,
        Simulator
    }
}
