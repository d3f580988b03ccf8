/*
 * Holds the waiting screen until the server reports the session as started, then fetches the
 * session setup and routes into the cockpit or the mission. CheckForSession polls the CheckSession
 * endpoint every five seconds, and a status of 1 stops the loop and starts GetData. GetData
 * requests the Passcode endpoint and hands the reply to LoadSectorData or LoadInfo, which fill
 * static fields on DroneSettings, ControlRoomManager, GameStateManager and ConfigLoader;
 * StartSession then asks SmartfoxManager to log in. Update waits until a room is joined and the
 * config is loaded, then calls GotoCockpit once, guarded by sceneLoading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using TMPro;

using UnityEngine.Networking;
using Cursor = UnityEngine.Cursor;

public class WaitingScreenControl : MonoBehaviour
{
    [SerializeField]
    TMP_Text statusText;
    /// <summary>
    /// Set once navigation has been triggered, so Update does not call GotoCockpit again on later
    /// frames while its conditions stay true.
    /// </summary>
    bool sceneLoading = false;
    /// <summary>
    /// Static so it outlives this object; set only when the config start mode, not a cockpit room,
    /// sends the player to the cockpit.
    /// </summary>
    public static bool directCockpitflag;


    void Start()
    {
        // Polling starts as soon as the screen starts and ends only when the session starts or the
        // object is deactivated or destroyed, which stops its coroutines in Unity.
        StartCoroutine(CheckForSession());
        SmartfoxManager.onLoginError += ShowStatus;

    }
    void OnDestroy()
    {
        SmartfoxManager.onLoginError -= ShowStatus;
    }
    // A refused SmartFox login shows the server's message, as a refused passcode does.
    void ShowStatus(string message)
    {
        statusText.text = message;
    }
    public void OnExitButtonClicked()
    {
        // Deactivating the screen first also stops the CheckForSession coroutine, so polling ends
        // before the state manager switches back to code entry.
        gameObject.SetActive(false);
        GameStateManager.instace.ChangeToCodeEntry();
    }

    IEnumerator CheckForSession()
    {
        bool IsSessionStarted = false;
        statusText.text = "Waiting for the operator to start the session.\n Please stay connected....";
        while (!IsSessionStarted)
        {
            // The wait comes before the request, so the first check happens five seconds after
            // Start.
            yield return new WaitForSeconds(5);
            Debug.Log("checking connection");
            // The URL is rebuilt on every pass, so a changed session_id is picked up on the next
            // check.
            string url = DroneSettings.GetUrl("CheckSession", DroneSettings.session_id.ToString());
            using (UnityWebRequest uwr = UnityWebRequest.Get(url))
            {
                yield return uwr.SendWebRequest();

                // A failed request is only logged; the loop keeps going and retries after the next
                // five-second wait.
                if (uwr.isNetworkError || uwr.isHttpError)
                {
                    
                    Debug.Log("Error Checking Session");
                }
                else
                {

                    JSONObject jsonInfo = new JSONObject(uwr.downloadHandler.text);
                    // status is read as a JSON number and truncated to int; any value other than
                    // 1, such as 0, keeps the screen waiting.
                    int resultData = (int)jsonInfo["status"].n;
                    Debug.Log("session status " + resultData);
                    if (resultData == 1)
                    {
                        statusText.text = "session started";
                        Debug.Log("session started");
                        // Clearing the loop flag ends this coroutine after the current pass, so
                        // GetData is started only once.
                        IsSessionStarted = true;
                        StartCoroutine(GetData());
                    }
                    else
                    {
                        Debug.Log("session not started");
                    }
                    

                }
            }
        }

        
    }

    void Update()
    {
        // All four checks must hold on the same frame: the room exists only after the login
        // started by StartSession succeeds, and the config comes from ConfigLoader.Load called in
        // LoadInfo, so navigation waits on both; a sector session loads no config and goes to its
        // control room.
        if (!sceneLoading && SmartfoxManager.instance != null && SmartfoxManager.instance.myRoom != null && (ConfigLoader.isConfigLoaded || DroneSettings.isSector))
        {
            sceneLoading = true;
            GotoCockpit();
        }
    }

    void StartSession()
    {
        // Marks the session active before the login; the room join finishes later and is picked up
        // by Update, not here.
        DroneSettings.isSessionActive = true;

        Debug.Log("starting session");
        SmartfoxManager.instance.OnLoginButtonClick();

    }

    void GotoCockpit()
    {
        Debug.Log("goto cockpit");
        // Reads the same PlayerPrefs key that CompassVideoCalibration.OnShareLocation writes, with
        // 0 (off) as the default.
        DroneSettings.isShareLocation = PlayerPrefs.GetInt("location", 0) == 1;
        DroneSettings.isInCockpit = true;
        // Replay rooms always go to the cockpit, ahead of the room-type and start-mode checks.
        if (DroneSettings.isReplayRoom)
        {
            GameStateManager.instace.ChangeToCockpitFromCodeEntry();
            return;
        }
        if (SmartfoxManager.instance.IsCockpit)
        {
            GameStateManager.instace.ChangeToCockpitFromCodeEntry();
        }
        else
        {
            // In a non-cockpit room the config's startmode picks the scene: fpv or cockpit opens
            // the cockpit and raises directCockpitflag, and any other value opens the mission.
            if (!DroneSettings.isSector && (ConfigLoader.configData["startmode"].str == "fpv" || ConfigLoader.configData["startmode"].str == "cockpit"))
            {
                
                directCockpitflag = true;
                GameStateManager.instace.ChangeToCockpitFromCodeEntry();
            }
            else
            {
                GameStateManager.instace.ChangeToMission();
            }
        }

    }


    IEnumerator GetData()
    {
        string url;

        // The pwd parameter is appended to the passcode argument, so GetUrl receives both as one
        // string.
        url = DroneSettings.GetUrl("Passcode", Uri.EscapeDataString(DroneSettings.passcodeStr) + "&pwd=" + Uri.EscapeDataString(DroneSettings.passwordStr));
        
        Debug.Log("passcodeapi request sent");
        WWW myWWW = new WWW(url);
        
        yield return myWWW;
        // Only an empty error string counts as success; on failure the error is only logged and
        // the status text keeps showing the session as started.
        if (string.IsNullOrEmpty(myWWW.error))
        {

            string passcodeInfo = myWWW.text;

            JSONObject mydata = new JSONObject(passcodeInfo);
            // result 0 means the server refused the code and its message is shown; result 1
            // carries setup data, and the sector flag is checked before status.
            int resultdata = (int)mydata["result"].n;
            if (resultdata == 0)
            {
                statusText.text = mydata["message"].str;
            }
            else if (resultdata == 1)
            {
                int status = (int)mydata["status"].n;
                // Sector replies skip the in-use status check and go straight to LoadSectorData
                // and the login.
                if ((int)mydata["isSector"].n == 1)
                {
                    DroneSettings.isSector = true;
                    LoadSectorData(mydata);

                    StartSession();
                }
                else if (status == 0)
                {
                    LoadInfo(mydata);
                    // Checked after LoadInfo, so this override of droneType to DRONE_SIMULATOR replaces the
                    // value LoadInfo parsed from droneType.
                    if (mydata["info"]["simulator_mode"].str == "1")
                    {
                        DroneSettings.droneType = DroneSettings.DRONE_SIMULATOR;
                    }
                    StartSession();
                }
                else if (status == 1)
                {
                    // status 1 leaves the user here without a login, so Update never navigates;
                    // status values other than 0 and 1 do nothing at all.
                    statusText.text = "Sorry, your session code is currently in use.";
                }
            }
        }
        else
        {
            Debug.Log(myWWW.error);
        }

      
    }

    /// <summary>
    /// Fills the static settings for a sector session: passcode, room id, optional pilot id and
    /// nickname, the sector's map bounds and zoom on ControlRoomManager, and the camera list. It
    /// then fixes the role to a non-observer pilot with the mic on.
    /// </summary>
    void LoadSectorData(JSONObject resultData)
    {
        DroneSettings.passcodeStr = resultData["info"]["passcode"].str;
        int parsedNumber = 0;
        // TryParse writes 0 when the text is not a number, so a non-numeric passcode keeps
        // passcodeStr but leaves passcode at 0.
        int.TryParse(resultData["info"]["passcode"].str, out parsedNumber);
        DroneSettings.passcode = parsedNumber;
        parsedNumber = 0;

        // The out target is the static field itself, so a failed parse overwrites roomID with 0.
        int.TryParse(resultData["info"]["roomId"].str, out DroneSettings.roomID);
        Debug.Log(resultData["info"]["roomId"].str + " room id " + DroneSettings.roomID);
        if (resultData["info"]["pilotInfo"].HasField("pilotId"))
        {
            DroneSettings.pilotId = (int)resultData["info"]["pilotInfo"]["pilotId"].n;
        }        
        if (resultData["info"]["pilotInfo"].HasField("nickName"))
        {
            DroneSettings.pilotName = resultData["info"]["pilotInfo"]["nickName"].str;
        }
        ControlRoomManager.sectorName = resultData["info"]["sectorInfo"]["sector_name"].str;
        // Coordinates arrive as strings; each failed parse stores 0 into its ControlRoomManager
        // field.
        double.TryParse(resultData["info"]["sectorInfo"]["center_lng"].str, out ControlRoomManager.centerLon);
        double.TryParse(resultData["info"]["sectorInfo"]["center_lat"].str, out ControlRoomManager.centerLat);
        double.TryParse(resultData["info"]["sectorInfo"]["top_left_lng"].str, out ControlRoomManager.topleftLon);
        double.TryParse(resultData["info"]["sectorInfo"]["top_left_lat"].str, out ControlRoomManager.topleftLat);
        double.TryParse(resultData["info"]["sectorInfo"]["bottom_right_lng"].str, out ControlRoomManager.bottomrightLon);
        double.TryParse(resultData["info"]["sectorInfo"]["bottom_right_lat"].str, out ControlRoomManager.bottomrightLat);
        int.TryParse(resultData["info"]["sectorInfo"]["zoom_level"].str, out ControlRoomManager.zoomLevel);
        ControlRoomManager.CameraListInfo = resultData["info"]["cameraInfo"];
        DroneSettings.userType = UserType.PILOT;
        DroneSettings.micEnabled = true;
        DroneSettings.isObserver = false;
    }

    /// <summary>
    /// Copies the setup under info into static settings, in an order that matters: Mode is applied
    /// before pilotType because the camera case reads basicMode, pilotType comes before the
    /// can_speak check, and the seat is known before the left or right pilot slots are filled.
    /// Optional fields that are missing leave the statics with whatever value they already hold.
    /// </summary>
    public void LoadInfo(JSONObject resultData)
    {
        GameStateManager.isMapLoaded = false;
        // The full reply is stored on DroneSettings as well as being unpacked below.
        DroneSettings.settingsData = resultData;
        Debug.Log("info time " + resultData["info"]["rtmp_link"].str);
        // A missing or non-numeric droneType stores 0.
        int.TryParse(resultData["info"]["droneType"].str, out DroneSettings.droneType);
        Debug.Log(DroneSettings.droneType + "   type    " + resultData["info"]["droneType"].str);
        DroneSettings.webrtcStreamId = resultData["info"]["rtmp_stream_webrtc_stream_id"].str;
        DroneSettings.streams = resultData["info"]["streams"];
        // The small stereo URL is read only when the main stereo URL field exists.
        if (resultData["info"].HasField("stereo_stream_url"))
        {
            DroneSettings.stereo_stream_url = resultData["info"]["stereo_stream_url"].str;
           
            DroneSettings.stereo_stream_small_url = resultData["info"]["stereo_stream_small_url"].str;
        }

        if (resultData["info"].HasField("is_gimbal_rvr_mode"))
        {
            DroneSettings.isGimbal = resultData["info"]["is_gimbal_rvr_mode"].str == "1";
        }

        DroneSettings.teamName = resultData["info"]["team_name"].str;
        // The default of 1 is discarded, because TryParse writes 0 on failure; a missing or bad
        // is_single_player therefore gives 0 and sets twoseatForServer to true.
        int is_single_player = 1;
        int.TryParse(resultData["info"]["is_single_player"].str, out is_single_player);
        DroneSettings.twoseatForServer = !(is_single_player == 1);
        // Defaults for a 2D back-seat viewer; the pilotType and replay branches below override
        // them.
        DroneSettings.is2d = true;
        DroneSettings.seatPlace = SeatPlace.BACK;
        if (resultData["info"].HasField("Mode"))
        {
            // Each Mode maps to a gameMode code; Gimbal and GroundVehicle share DiscoveryMode and are
            // told apart by isGimbal and IsRvr. An unknown Mode leaves gameMode unchanged.
            switch (resultData["info"]["Mode"].str)
            {
                case "Race":
                    GameStateManager.gameMode = GameStateManager.MissionMode;
                    break;
                case "Tour":
                    GameStateManager.gameMode = GameStateManager.TourismMode;
                    break;
                case "Enterprise":
                    GameStateManager.gameMode = GameStateManager.FreeFlightMode;
                    if (resultData["info"].HasField("enterprise_mode"))
                    {
                        // basicMode is set only here and in the Gimbal case, before the pilotType
                        // switch reads it.
                        DroneSettings.basicMode = resultData["info"]["enterprise_mode"].str == "BASIC";
                    }
                    break;
                case "Gimbal":
                    GameStateManager.gameMode = GameStateManager.DiscoveryMode;
                    DroneSettings.isGimbal = true;
                    if (resultData["info"].HasField("enterprise_mode"))
                    {
                        DroneSettings.basicMode = resultData["info"]["enterprise_mode"].str == "BASIC";
                    }

                    break;

                case "Robot":
                    GameStateManager.gameMode = GameStateManager.RobotMode;
                    break;
                case "GroundVehicle":
                    GameStateManager.gameMode = GameStateManager.DiscoveryMode;
                    GameStateManager.IsRvr = true;
                    break;
            }
        }

        if (resultData["info"].HasField("is_replay_room"))
        {
            DroneSettings.isReplayRoom = resultData["info"]["is_replay_room"].str=="1";
            Debug.Log("is replay room " + DroneSettings.isReplayRoom);
        }
        DroneSettings.roomJoinAccessKey = resultData["info"]["roomJoinAccessKey"].str;
        // pilotType sets the role, mic, observer flag and seat; only pilot and web_observer set
        // isMainPilot, which later decides canControl. An unmatched value keeps the defaults set
        // above.
        switch (resultData["info"]["pilotType"].str)
        {
            case "pilot":
                DroneSettings.userType = UserType.PILOT;
                DroneSettings.micEnabled = true;
                DroneSettings.isObserver = false;
                DroneSettings.isMainPilot = true;
                DroneSettings.seatPlace = SeatPlace.LEFT;
                break;
            case "copilot":
                DroneSettings.userType = UserType.COPILOT;
                DroneSettings.micEnabled = true;
                DroneSettings.isObserver = false;
                DroneSettings.seatPlace = SeatPlace.RIGHT;
                break;
            case "observer":
                DroneSettings.userType = UserType.OBSERVER;
                DroneSettings.isObserver = true;
                DroneSettings.micEnabled = false;
                DroneSettings.seatPlace = SeatPlace.BACK;
                break;
            case "pilot_observer":
                DroneSettings.userType = UserType.PUBLIC_OBSERVER;
                DroneSettings.isObserver = true;
                DroneSettings.isPushToTalk = true;
                DroneSettings.isCrew = true;
                DroneSettings.isObserver3d = true;
                DroneSettings.is2d = false;
                DroneSettings.micEnabled = false;
                DroneSettings.seatPlace = SeatPlace.BACK;
                break;
            case "camera":
                DroneSettings.userType = UserType.CAMERA_OBSERVER;
                DroneSettings.micEnabled = false;
                DroneSettings.isObserver = false;
                // A camera user gets a left or right seat with the mic on only in basic mode with
                // a matching seat_role; otherwise the seat stays BACK and the mic stays off.
                if (DroneSettings.basicMode)
                {
                    string seatRole = resultData["info"]["seat_role"].str;
                    if (seatRole == "LEFT")
                    {
                        DroneSettings.seatPlace = SeatPlace.LEFT;
                        DroneSettings.micEnabled = true;
                    }
                    else if (seatRole == "RIGHT")
                    {
                        DroneSettings.seatPlace = SeatPlace.RIGHT;
                        DroneSettings.micEnabled = true;
                    }
                }
                break;

            case "web_observer":
                DroneSettings.userType = UserType.WEB_PILOT;
                DroneSettings.micEnabled = true;
                DroneSettings.isObserver = false;
                DroneSettings.isMainPilot = true;
                // web_observer sets DiscoveryMode after the Mode switch, overriding it, and sets the
                // take-off and control flags directly on the SmartfoxManager instance.
                GameStateManager.gameMode = GameStateManager.DiscoveryMode;
                SmartfoxManager.instance.isTakeOff = true;
                SmartfoxManager.instance.isControlsEnabled = true;
                break;
        }
        Debug.Log("pilot Type " + DroneSettings.userType);

        // Replay rooms get the 3D push-to-talk view whatever the role.
        if (DroneSettings.isReplayRoom)
        {
            DroneSettings.isPushToTalk = true;
            DroneSettings.isObserver3d = true;
            DroneSettings.is2d = false; 
        }
        Debug.Log("userType read "+DroneSettings.userType);
        // Stored with the &sessionkey= prefix already attached.
        DroneSettings.session_api_key = "&sessionkey=" + resultData["info"]["session_api_key"].str;
        int.TryParse(resultData["info"]["roomId"].str, out DroneSettings.roomID);
        Debug.Log(resultData["info"]["roomId"].str + " room id " + DroneSettings.roomID);
        DroneSettings.passcodeStr = resultData["info"]["passcode"].str;
        int parsedNumber = 0;
        int.TryParse(resultData["info"]["passcode"].str, out parsedNumber);
        DroneSettings.passcode = parsedNumber;
        parsedNumber = 0;
        DroneSettings.version = resultData["info"]["apk_version"].str;
       

        // For observers with can_speak, isMainPilot is cleared, so canControl below becomes false;
        // any nonzero number enables speaking, e.g. "2" gives true, while "0" or a non-numeric
        // value gives false.
        if (DroneSettings.isObserver && resultData["info"].HasField("can_speak"))
        {
            DroneSettings.isMainPilot = false;

            int.TryParse(resultData["info"]["can_speak"].str, out parsedNumber);
            DroneSettings.canSpeak = parsedNumber != 0;
            DroneSettings.isPushToTalk = true;
            Debug.Log("can speak" + DroneSettings.canSpeak);
        }

        DroneSettings.roomName = resultData["info"]["room"].str;
        // Control follows isMainPilot alone.
        if (DroneSettings.isMainPilot)
        {
            DroneSettings.canControl = true;
        }
        else
        {
            DroneSettings.canControl = false;
        }
        parsedNumber = 0;
        int.TryParse(resultData["info"]["threshold_joystick"].str, out parsedNumber);
        // The threshold is kept both raw and divided by ten, e.g. "25" gives 25 and 2.5; a bad
        // value gives 0 for both.
        DroneSettings.joystickThresoldFacter = parsedNumber / 10.0f;
        DroneSettings.joystickThresold = parsedNumber;
        Debug.Log("thresold " + DroneSettings.joystickThresoldFacter);
        // The stream source is read only for recorded rooms; in every other case the flag is
        // cleared explicitly.
        if (resultData["info"].HasField("is_recorded_room") && resultData["info"]["is_recorded_room"].str == "1")
        {
            DroneSettings.isRecordedVideoStream = true;
            DroneSettings.recordedVideoStreamType = resultData["info"]["stereo_stream_video_source"].str;
        }
        else
        {
            DroneSettings.isRecordedVideoStream = false;
        }
        string twichChanelName = resultData["info"]["channel_name"].str;
        Debug.Log("chanelName " + twichChanelName);
        // A chat channel is joined only when channel_name is non-empty.
        if (twichChanelName != null && twichChanelName != "")
        {
            DroneSettings.twichChannel = twichChanelName;
            GameStateManager.instace.JoinTwitchChannel(twichChanelName);
            
        }
        parsedNumber = 0;
        int.TryParse(resultData["info"]["debug_mode"].str, out parsedNumber);
        DroneSettings.debug = parsedNumber != 0;
        if (resultData["info"]["pilotInfo"].HasField("pilotId"))
        {
            DroneSettings.pilotId = (int)resultData["info"]["pilotInfo"]["pilotId"].n;
        }        
        if (resultData["info"]["pilotInfo"].HasField("nickName"))
        {
            DroneSettings.pilotName = resultData["info"]["pilotInfo"]["nickName"].str;
        }
        int avatar = 0;
        int.TryParse(resultData["info"]["pilotInfo"]["avatar"].str, out avatar);
        // Values above 2 are reset to 0, e.g. 5 becomes 0; a missing or bad value is already 0.
        if (avatar > 2)
        {
            avatar = 0;
        }
        DroneSettings.AvatarId = avatar;

        // Copies the user's own name and avatar into the slot for their seat; only the left slot
        // also gets the pilot id, and a back seat copies nothing.
        if (DroneSettings.seatPlace == SeatPlace.LEFT)
        {
            DroneSettings.leftPilotName = DroneSettings.pilotName;
            DroneSettings.leftPilotAvatarId = avatar;
            DroneSettings.leftPilotId = DroneSettings.pilotId;
        }
        else if (DroneSettings.seatPlace == SeatPlace.RIGHT)
        {
            DroneSettings.rightpilotName = DroneSettings.pilotName;
            DroneSettings.rightPilotAvatarId = avatar;
        }
        Debug.Log(DroneSettings.basicMode + " place" + DroneSettings.seatPlace + " " + DroneSettings.pilotName + " name " + DroneSettings.rightpilotName);
        // The logo text is read only when the logo URL field exists; an empty URL skips loading
        // but the text is still stored.
        if (resultData["info"].HasField("logo_url1"))
        {
            string logoUrl = resultData["info"]["logo_url1"].str;
            if (!string.IsNullOrEmpty(logoUrl))
            {
                GameStateManager.instace.LoadLogo(logoUrl);
            }

            if (resultData["info"].HasField("logo_txt1"))
            {
                GameStateManager.logoStr = resultData["info"]["logo_txt1"].str;
            }
           
        }


        if (resultData["info"].HasField("downloadable"))
        {
            AddressablesManager.Instance.LoadCatalogs(resultData["info"]["downloadable"]);
        }

        if (resultData["info"].HasField("main_stream"))
        {
            string mainVideoStream = resultData["info"]["main_stream"].str;
            // Only STEREO sets a fixed 3840 by 1080 video size; 360 and mono keep the size already
            // stored. Without main_stream the mode is left unchanged.
            if (mainVideoStream == "STEREO")
            {
                DroneSettings.videoWidth = 3840;
                DroneSettings.videoHeight = 1080;
                DroneSettings.videoMode = VideoMode.STEREO; //stereo video
            }
            else if (mainVideoStream == "THREESIXTY")
            {
                DroneSettings.videoMode = VideoMode.V360; //360 video
            }
            else
            {
                DroneSettings.videoMode = VideoMode.MONO; //mono video
            }
        }
        if (resultData["info"].HasField("accountType"))
        {
            DroneSettings.accountType = (int)resultData["info"]["accountType"].n;
        }


        if (resultData["info"].HasField("device_type"))
        {
            DroneSettings.device_type = (int)resultData["info"]["device_type"].n;
        }


        // Host and ports are replaced only when data_server is present; the ports are read as JSON
        // numbers, not strings.
        if (resultData["info"].HasField("data_server"))
        {
            DroneSettings.serverData = resultData["info"]["data_server"];
            DroneSettings.host = resultData["info"]["data_server"]["domain"].str;
            DroneSettings.TcpPort = (int)resultData["info"]["data_server"]["tcp_port"].n;
            DroneSettings.udpPort = (int)resultData["info"]["data_server"]["udp_port"].n;
            DroneSettings.WSPort = (int)resultData["info"]["data_server"]["ws_port"].n;
        }
        // longitude and latitude are read only when ip is present.
        if (resultData["info"].HasField("ip"))
        {
            DroneSettings.ip = resultData["info"]["ip"].str;
            DroneSettings.longitude = resultData["info"]["longitude"].n;
            DroneSettings.latitude = resultData["info"]["latitude"].n;
        }
        if (resultData["info"].HasField("uiconf"))
        {
            ConfigLoader.configurl = resultData["info"]["uiconf"].str;
        }

        if (resultData["info"].HasField("pro_uiconf"))
        {
            ConfigLoader.configurlPro = resultData["info"]["pro_uiconf"].str;
            Debug.Log("pro config url " + ConfigLoader.configurlPro);
        }
        if (resultData["info"].HasField("enterprise_uiconf"))
        {
            ConfigLoader.configurlEnterprise = resultData["info"]["enterprise_uiconf"].str;
        }
        // The config URLs are set above before Load runs, so a first load uses them; a config that
        // is already loaded is not reloaded, and Update waits on isConfigLoaded.
        if (!ConfigLoader.isConfigLoaded)
        {
            ConfigLoader.Load();
        }
    }


}
