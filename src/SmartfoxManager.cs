/*
 * Runs the client side of a SmartFoxServer session for a drone cockpit app: it connects, logs in,
 * publishes the local user's seat and voice codec as a user variable, and joins the configured
 * room. After that it turns server traffic into static settings on DroneSettings and into C#
 * events for the rest of the app. Incoming data arrives on four paths: room-variable updates,
 * extension responses, public messages and private messages. Each path goes through a
 * name-to-handler dictionary and a chain of string comparisons. Update must pump the client's
 * event queue every frame and also watches server PINGs, logging in again after 15 silent seconds
 * and resetting everything after repeated stalls. Quitting is held back so the app can notify the
 * video server and release its seat before it exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Dissonance;
using Dissonance.Audio.Codecs;
using Dissonance.Integrations.Smartfox;

/// <summary>
/// Awake stores the component in the static instance field, so the instance that woke last is the
/// one other code reaches through SmartfoxManager.instance. Most handlers read myRoom and return
/// early or do nothing until a room has been joined.
/// </summary>
public class SmartfoxManager : MonoBehaviour
{
    public delegate void SFSDelegate(ISFSObject sfso);
    public delegate void TwitchPowerUp(ISFSObject sfso);
    public delegate void DroneDelegate();
    public delegate void DroneIntDelegate(int val);
    public delegate void ExtensionDelegate(BaseEvent evt);
    public delegate void DroneRotation(float x, float y, float z);
    public delegate void DroneAltitude(float altitude);
    public delegate void PublicMessageDelegate(BaseEvent evt);
    public delegate void RoomVarsDelegate();
    public delegate void UpdateTime(int timeInSec);
    public delegate void UpdateMapPosition(double lon, double lat, double alt, int roomId);

    public static SmartfoxManager instance;
    [SerializeField] GameObject exitScreen;
    [SerializeField] SmartfoxDissonanceNetwork voipNetwork;
    /// <summary>
    /// Cleared by the "atc" public message and set again by "aguc", which also disable and enable
    /// the InputCotrol component.
    /// </summary>
    bool inControl = true;
    /// <summary>
    /// Zone used when DroneSettings.IsSimulatorMode() is false; simulator mode connects to the
    /// "Simulator" zone instead.
    /// </summary>
    string Zone = "Drone";
    public SmartFox sfs;
    bool shuttingDown;
    public Room myRoom;
    public int myID;
    /// <summary>
    /// Set only when the UDP_INIT event reports success; nothing here clears it again.
    /// </summary>
    public bool udpIntialized;
    int poolRoomId;
    int recordRoomId;
    public bool recordingObserver;
    float prevUPONGTime;
    public bool serverPingTest;
    bool isRoomJoined;
    public bool IsCockpit;
    public bool isFullCommands;
    /// <summary>
    /// Counts room joins over the component's lifetime, so onSFSConnect in OnRoomJoin fires only
    /// from the second join onward, that is after a reconnect.
    /// </summary>
    int connectCount;
    /// <summary>
    /// Relogin does nothing until this is set, so the ping watchdog in Update cannot start a
    /// connection the user never asked for.
    /// </summary>
    public bool loginClicked;
    CodecSettings codecSettings;
    float sendTime;
    float sendEditorDataTime;
    bool isQuiting;
    /// <summary>
    /// Set by ResetAll and by CloseAPP. WantsToQuit returns it, so quitting is cancelled until it
    /// is true, and OnDestroy only releases the seat and sets shuttingDown when it is true.
    /// </summary>
    bool isAllConnectionCloded;
    /// <summary>
    /// Starts at -1 and is replaced by the id carried in the "daUID" extension response.
    /// </summary>
    int droneAppID = -1;
    public Vector3 droneEditorPosition = Vector3.zero;
    public Vector3 droneEditorRotation = Vector3.zero;

    public event DroneAltitude droneAltitude;
    public event DroneRotation droneRotation;
    public static event Action<float, int> droneSpeed;
    public event UpdateTime updateTime;
    public event UpdateMapPosition updateMapPosition;
    public event UpdateMapPosition updateMapPositionFollower;
    public event TwitchPowerUp twitchPowerUp;
    public event DroneIntDelegate mapTourismButtonClick;
    public event SFSDelegate updateShoot;
    public event SFSDelegate updateARHealth;
    public event SFSDelegate updateSelectedWeapon;
    public event SFSDelegate energyBallUpdate;
    public event SFSDelegate updateDroneState;
    public event SFSDelegate presetChange;
    public event SFSDelegate inputDiskUpdate;
    public event SFSDelegate moveSliderUpdate;
    public event SFSDelegate onControlStatus;
    public event SFSDelegate onLeaderBoardStatus;
    public event SFSDelegate onEndMission;
    public event SFSDelegate onChangeMap;
    public event SFSDelegate onMouseUpdate;
    public static event SFSDelegate onChangeMapSize;
    public event SFSDelegate onCrosshairUpdate;
    public event SFSDelegate onCrosshairUpdate2d;
    public event SFSDelegate onAudienceResponce;
    public event SFSDelegate TourismCocktimer;
    public event DroneDelegate nextClick;
    public event DroneDelegate onTakeOffFailed;
    public event DroneDelegate onStartMission;
    public event DroneDelegate onFullCommands;
    public event DroneDelegate onUpdateNames;
    public event DroneDelegate OnTourismAudineceStart;
    public event DroneDelegate onPlaceDetailClose;

    /// <summary>
    /// The static events start with empty handlers so they can be invoked without a null check even
    /// when nobody has subscribed.
    /// </summary>
    public static event Action<int, string, int, int> onLeftUserUpdate = (int a, string b, int c, int d) => { };
    public static event Action<int, string, int, int> onRightUserUpdate = (int a, string b, int c, int d) => { };
    public static event Action onSFSDisconnect = () => { };
    public static event Action onSFSConnect = () => { };
    public static event Action onLogin = () => { };
    public static event Action<int> onHelpUpdate = (int a) => { };
    public static event Action<int> onSoundLevel = (int a) => { };
    public static event Action<int> onControlChanged = (int a) => { };
    /// <summary>
    /// Builds the three dispatch dictionaries before any connection exists, so incoming events
    /// always find their handlers, and hooks Application.wantsToQuit so quitting goes through
    /// WantsToQuit first.
    /// </summary>
    private void Awake() {
        instance = this;
        InitRoomVarDic();
        InitExtensionDic();
        InitPulicDic();
        Application.wantsToQuit += WantsToQuit;
    }
    void Start()
    {
    }

    /// <summary>
    /// Raises onLeftUserUpdate for callers outside this class; it passes the arguments through
    /// unchanged.
    /// </summary>
    public void LeftUserUpdate(int sId, string userName, int avatarId, int platformType)
    {
        onLeftUserUpdate(sId, userName, avatarId, platformType);
    }
    public void RightUserUpdate(int sId, string userName, int avatarId, int platformType)
    {
        onRightUserUpdate(sId, userName, avatarId, platformType);
    }
    /// <summary>
    /// Marks that the user asked to log in and then starts a fresh connection, which unlocks later
    /// automatic Relogin calls.
    /// </summary>
    public void OnLoginButtonClick()
    {
        loginClicked = true;
        Relogin();
    }
    /// <summary>
    /// Tears down any previous client and builds a new SmartFox instance, registers every handler
    /// this class uses, then connects. OnConnection then leads to Login, OnLogin, waitForConnection
    /// and OnRoomJoin in that order.
    /// </summary>
    public void Relogin()
    {
        if (!loginClicked) { return; }
        myRoom = null;
        Debug.Log("Relogin");
        // Listeners are removed from the old client before it is replaced, so a late event from
        // the old connection cannot reach these handlers a second time.
        if (sfs != null) {
            sfs.RemoveAllEventListeners();
        }
        sfs = new SmartFox();
        Debug.Log("smartfox version" + sfs.Version);
        // With ThreadSafeMode on, the client queues its events and dispatches them only when
        // ProcessEvents is called, which Update does every frame, so all handlers run on Unity's
        // main thread.
        sfs.ThreadSafeMode = true;
        sfs.AddEventListener(SFSEvent.CONNECTION, this.OnConnection);
        sfs.AddEventListener(SFSEvent.LOGIN, this.OnLogin);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, this.OnLoginError);

        sfs.AddEventListener(SFSEvent.UDP_INIT, this.OnUDPInit);
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, this.OnConnectionLost);


        sfs.AddEventListener(SFSEvent.PUBLIC_MESSAGE, this.OnPublicMessage);
        sfs.AddEventListener(SFSEvent.PRIVATE_MESSAGE, this.OnPrivateMessage);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, this.OnRoomJoinError);
        sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, this.OnUserEnterRoom);
        sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, this.OnUserExitRoom);

        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, this.OnExtensionResponse);


        sfs.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, onUserVarsUpdate);
        sfs.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, onRoomVarsUpdate);


        {
            ConfigData cfg = new ConfigData();
            cfg.Host = DroneSettings.host;
            cfg.Port = DroneSettings.TcpPort;
            // The connection zone follows IsSimulatorMode, while Login picks the login zone name
            // from droneType; both lead to "Simulator" or "Drone".
            if (DroneSettings.IsSimulatorMode())
            {
                cfg.Zone = "Simulator";
            }
            else
            {
                cfg.Zone = Zone;
            }
            Debug.Log("host " + cfg.Host);
            Debug.Log("zone " + cfg.Zone);
            Debug.Log("port " + cfg.Port.ToString());
            sfs.Connect(cfg);
        }
    }
    /// <summary>
    /// Only a successful connection goes on to Login; a failed one is only logged, and nothing here
    /// retries it.
    /// </summary>
    void OnConnection(BaseEvent evt)
    {
        Debug.Log("OnConnection ");
        if ((bool)evt.Params["success"])
        {
            Debug.Log("SFS2X API version: " + sfs.Version);
            Debug.Log("Connection mode is: " + sfs.ConnectionMode);

            Login();
        }
        else
        {
            Debug.Log("Connection failed; is the server running at all?");
        }
    }

    /// <summary>
    /// Sends an anonymous LoginRequest (empty user name and password) whose parameters carry the
    /// passcode, seat, observer flag, client location and room access key for the server to act on.
    /// </summary>
    void Login()
    {
        ISFSObject paramsObj = new SFSObject();
        paramsObj.PutUtfString("passcode", DroneSettings.passcodeStr);

        // The flags are encoded inverted: a two-seat session sends is_single_player 0, and the
        // main pilot sends is_right_seat 0. For example, twoseatForServer true with isMainPilot
        // false sends 0 and 1.
        paramsObj.PutInt("is_single_player", DroneSettings.twoseatForServer ? 0 : 1);
        paramsObj.PutInt("is_right_seat", DroneSettings.isMainPilot ? 0 : 1);
        paramsObj.PutInt("is_observer", DroneSettings.isObserver ? 1 : 0);
        paramsObj.PutInt("audio", 1);
        paramsObj.PutInt("avatar", 1);
        paramsObj.PutInt("controls", 1);
        paramsObj.PutInt("telemetry", 1);
        paramsObj.PutUtfString("client_ip", DroneSettings.ip);
        paramsObj.PutUtfString("region_ip", DroneSettings.videoServer);
        paramsObj.PutDouble("lat", DroneSettings.latitude);
        paramsObj.PutDouble("lng", DroneSettings.longitude);
        paramsObj.PutUtfString("rjak", DroneSettings.roomJoinAccessKey);
        // The login targets the "Simulator" zone for the simulator drone type and the "Drone" zone
        // for every other type.
        if (DroneSettings.droneType == DroneSettings.DRONE_SIMULATOR)//simulator
        {
            sfs.Send(new LoginRequest("", "", "Simulator", paramsObj));
        }
        else
        {
            sfs.Send(new LoginRequest("", "", "Drone", paramsObj));
        }
    }
    /// <summary>
    /// Runs after a successful login. It publishes the local user's profile as the "us" user
    /// variable and only then asks to join the room, so other clients already have the profile when
    /// USER_ENTER_ROOM reaches them.
    /// </summary>
    IEnumerator waitForConnection()
    {
        // Waits one frame so the login handling that started this coroutine has finished before
        // the user variables are built.
        yield return new WaitForEndOfFrame();

        ISFSObject sfso = new SFSObject();
        sfso.PutInt("sid", sfs.MySelf.Id);
        sfso.PutBool("ob", DroneSettings.isObserver);
        sfso.PutBool("isLeft", DroneSettings.seatPlace == SeatPlace.LEFT);
        sfso.PutInt("avatarId", DroneSettings.AvatarId);
        sfso.PutInt("pilotId", DroneSettings.pilotId);
        sfso.PutUtfString("name", DroneSettings.pilotName);
        sfso.PutInt("pfType", DroneSettings.platformType);
        {
            // Other clients read Codec, FrameSize and SampleRate from this object when they decode
            // this user's voice.
            if (voipNetwork != null)
            {
                CodecSettings codecSettings = voipNetwork.CodecSettings;
                sfso.PutByte("Codec", (byte)codecSettings.Codec);
                sfso.PutInt("FrameSize", (int)codecSettings.FrameSize);
                sfso.PutInt("SampleRate", codecSettings.SampleRate);
            }
            else
            {
                // Without a voice network, placeholder values of 1 are published so the keys still
                // exist for readers.
                sfso.PutByte("Codec", 1);
                sfso.PutInt("FrameSize", 1);
                sfso.PutInt("SampleRate", 1);
            }
        }
        UserVariable userVar = new SFSUserVariable("us", sfso);
        sfs.MySelf.SetVariable(userVar);
        // Only seated users publish the "vp" video-part variable; observers publish only "us".
        if (!DroneSettings.isObserver)
        {
            UserVariable videoPartVar = new SFSUserVariable("vp", DroneSettings.localUserVideoPart);
            sfs.MySelf.SetVariable(videoPartVar);
        }
        // All variables go out in one request before JoinRoomRequest is sent on the next line.
        sfs.Send(new SetUserVariablesRequest(sfs.MySelf.GetVariables()));

        sfs.Send(new JoinRoomRequest(DroneSettings.roomID));
        Debug.Log("Room join request");
    }
    /// <summary>
    /// Records the server-assigned user id for this class and for Dissonance, starts the
    /// variable-publish and room-join coroutine, and opens the UDP channel alongside it.
    /// </summary>
    void OnLogin(BaseEvent evt)
    {
        Debug.Log("property count  " + sfs.MySelf.Properties.Count);
        DissonanceGlobals.LocaluserID = sfs.MySelf.Id;
        myID = sfs.MySelf.Id;

        Debug.Log("OnLogin ");
        StartCoroutine(waitForConnection());

        Debug.Log(DroneSettings.host + "udp port " + DroneSettings.udpPort);
        // UDP is set up separately; its result arrives in OnUDPInit and only sets udpIntialized.
        sfs.InitUDP(DroneSettings.host, DroneSettings.udpPort);
        onLogin?.Invoke();
    }
    public event Action onTakeOff = () => { };
    void OnUDPInit(BaseEvent evt)
    {
        Debug.Log("udp success  " + evt.Params["success"]);
        if ((bool)evt.Params["success"])
        {
            udpIntialized = true;
        }
        else
        {
            Debug.Log("UDP init failed!");
        }
    }
    /// <summary>
    /// Dynamic per-variable listeners registered by other components; onRoomVarsUpdate invokes them
    /// next to the fixed handlers in roomVarsDic.
    /// </summary>
    Dictionary<string, System.Action<RoomVariable>> roomvars = new Dictionary<string, System.Action<RoomVariable>>();
    /// <summary>
    /// Several callbacks on one variable name are combined into a single multicast delegate, so
    /// each one runs, in the order it was added, when that variable changes.
    /// </summary>
    public void AddVariableListener(string cmd, System.Action<RoomVariable> callback) {
        if (roomvars.ContainsKey(cmd))
        {
            roomvars[cmd] += callback;
        }
        else
        {
            roomvars[cmd] = callback;
        }
    }
    /// <summary>
    /// Removing the last callback leaves the key with a null delegate; onRoomVarsUpdate checks for
    /// null before invoking, so an emptied entry is skipped.
    /// </summary>
    public void RemoveVariableListener(string cmd, System.Action<RoomVariable> callback)
    {
        if (roomvars.ContainsKey(cmd))
        {
            roomvars[cmd] -=callback;
        }
    }
    #region Room_Variables_functions
    /// <summary>
    /// Send variable to the SmartFox server as a room variable
    /// </summary>
    /// <param name="roomVar"></param>
    public void SendRoomVariable(RoomVariable roomVar)
    {
        // Sends one room variable in its own SetRoomVariablesRequest; the result reaches every
        // client through ROOM_VARIABLES_UPDATE.
        sfs.Send(new SetRoomVariablesRequest(new RoomVariable[] { roomVar }));
    }

    public RoomVariable GetRoomVariable(string roomVarName)
    {
        // Returns null before a room is joined or when the variable does not exist.
        return myRoom?.GetVariable(roomVarName);

    }
    /// <summary>
    /// Fixed map from room-variable name to a parameterless handler; each handler reads the current
    /// value back from myRoom itself.
    /// </summary>
    Dictionary<string, RoomVarsDelegate> roomVarsDic;
    void InitRoomVarDic() {
        roomVarsDic = new Dictionary<string, RoomVarsDelegate>();
        roomVarsDic["isCockpit"] = UpdateCockpit;
        roomVarsDic["control"] = UpdateUserControl;
        roomVarsDic["ctrRtmpUrl"] = ProcessctrRtmpUrl;
        roomVarsDic["pilot_observer_count"] = ProcessPilot_observer_count;
        // missionId and levelId share one handler, so a change to either one checks the readiness
        // of the mission and level pair.
        roomVarsDic["missionId"] = CheckMsetReady;
        roomVarsDic["levelId"] = CheckMsetReady;
        roomVarsDic["refpoint"] = RefPoint;
        roomVarsDic["takeofflocationaltInFeet"] = GroundAltitude;
        roomVarsDic["gameState"] = GameStatusVar;
        roomVarsDic["dronefov"] = dronefov;
        roomVarsDic["scan_settings"] = scan_settings;
        roomVarsDic["boundary_settings"] = boundary_settings;
        roomVarsDic["extra_settings"] = extra_settings;
        roomVarsDic["activestreamsterio"] = ActiveStreamStereo;
        roomVarsDic["activestreamnormal"] = ActiveStreamNormal;
        roomVarsDic["activestream360"] = ActiveStream360;
        roomVarsDic["preview"] = PreviewImages;
        roomVarsDic["pilotsLeftAv"] = UpdateLeftUser;
        roomVarsDic["pilotsRightAv"] = UpdateRightUser;
        roomVarsDic["alertsstatus"] = alertsstatus;
        roomVarsDic["storagedetails"] = storagedetails;
        roomVarsDic["leftpilotavatar"] = leftpilotavatarDummy;
        roomVarsDic["psettings"] = PilotSettings;
        roomVarsDic["isGimbal"] = GimbalUpdate;
        roomVarsDic["left_seat_pilot_type"] = UpdateLeftSeatPilotType;
        roomVarsDic["right_seat_pilot_type"] = UpdateRightSeatPilotType;
        roomVarsDic["activeMarkerMissionId"] = activeMarkerMissionId;
        roomVarsDic["appmode"] = appmodeChange;
    }

    /// <summary>
    /// Passes the integer app mode to ConfigLoader each time the variable changes or is read after
    /// joining.
    /// </summary>
    void appmodeChange()
    {
        RoomVariable val = myRoom.GetVariable("appmode");
        if (val != null)
        {
            ConfigLoader.ChangeConfig(val.GetIntValue());
        }
    }
    /// <summary>
    /// Reloads AR markers only when the mission id actually differs from the one already stored, so
    /// a repeated value does not trigger a second load.
    /// </summary>
    void activeMarkerMissionId()
    {
        RoomVariable val = myRoom.GetVariable("activeMarkerMissionId");
        if (val != null)
        {
            int mId = val.GetIntValue();
            Debug.Log(mId + " mission markers " + DroneSettings.activeMarkerMissionId);
            if (mId != DroneSettings.activeMarkerMissionId)
            {
                DroneSettings.activeMarkerMissionId = mId;
                ARMarkerManager.Instance.Load();
            }
        }
    }
    /// <summary>
    /// The variable is an int flag: 1 turns gimbal mode on and any other value turns it off.
    /// </summary>
    void GimbalUpdate()
    {
        RoomVariable val = myRoom.GetVariable("isGimbal");
        if (val != null)
        {
            DroneSettings.isGimbal = val.GetIntValue()==1;
            Debug.Log("isGimbal " + DroneSettings.isGimbal);
        }
    }

    public static string RoomVar_Pilot360Angles = "pilot360";
    public static event Action OnObserverVoiceChange = () => { };
    /// <summary>
    /// Starts true and is overwritten by the "ov" flag of the "psettings" room variable.
    /// </summary>
    public static bool observerVoice = true;
    /// <summary>
    /// Acts only when the "ov" flag differs from the stored value. A public observer's permission
    /// to speak follows the flag, the mic icon is refreshed, and OnObserverVoiceChange is raised
    /// for every user type.
    /// </summary>
    void PilotSettings()
    {
        Debug.Log("PilotSettings");
        RoomVariable val = myRoom.GetVariable("psettings");
        if (val != null)
        {
            bool ov = val.GetSFSObjectValue().GetBool("ov");
            Debug.Log("PilotSettings observer voice" + ov);
            if (observerVoice != ov)
            {
                observerVoice = ov;
                if (DroneSettings.userType == UserType.PUBLIC_OBSERVER)
                {
                    DroneSettings.canSpeak = observerVoice;
                    UIMic.UpdateMicIcon();
                }
                OnObserverVoiceChange();
            }
        }
    }

    /// <summary>
    /// Publishes the current observerVoice value as the "psettings" room variable, which every
    /// client, this one included, then processes in PilotSettings.
    /// </summary>
    public void SendPilotSettings()
    {
        ISFSObject sfso = new SFSObject();
        sfso.PutBool("ov", observerVoice);
        RoomVariable roomVar = new SFSRoomVariable("psettings", sfso);
        sfs.Send(new SetRoomVariablesRequest(new RoomVariable[] { roomVar }));

    }
    public static event Action OnLeftPilotDummy = () => { };
    /// <summary>
    /// Reads the seat profile object stored in "pilotsLeftAv" and hands it to UpdateUser, which
    /// picks the side from the object's own isLeft flag.
    /// </summary>
    void UpdateLeftUser()
    {
        Debug.Log("pilotsLeftAv");
        ISFSObject val = myRoom.GetVariable("pilotsLeftAv")?.GetSFSObjectValue();
        if (val != null)
        {
            Debug.Log("pilotsLeftAv ok");
            UpdateUser(val);
        }
    }
    void UpdateRightUser()
    {
        Debug.Log("pilotsRightAv");
        ISFSObject val = myRoom.GetVariable("pilotsRightAv")?.GetSFSObjectValue();
        if (val != null)
        {
            Debug.Log("pilotsRightAv " + val.ToJson());
            UpdateUser(val);
        }

    }
    public static int LeftPilotDummy = 0;
    /// <summary>
    /// Only observers react. A value of 1 shows a placeholder left pilot, and any other value
    /// removes that placeholder.
    /// </summary>
    void leftpilotavatarDummy() {
        if (!DroneSettings.isObserver) return;

        RoomVariable val = myRoom.GetVariable("leftpilotavatar");
        if (val != null)
        {
            LeftPilotDummy = val.GetIntValue();
            LeftUserDummyUpdate();
        }
    }
    /// <summary>
    /// The placeholder uses user id -1 and the name "pilot", which keeps it apart from real server
    /// user ids when it is later removed through AvatarManager.
    /// </summary>
    void LeftUserDummyUpdate()
    {
        if (LeftPilotDummy == 1)
        {
            DroneSettings.leftPilotName = "pilot";
            onLeftUserUpdate(-1, DroneSettings.leftPilotName, 0, DroneSettings.platformType);
        }
        else
        {
            AvatarManager.Instance.RemoveRemoteUser(-1);
        }
    }
    /// <summary>
    /// Latest values of room variables that hold objects, cached statically so UI code can read
    /// them after the matching update event fires.
    /// </summary>
    public static ISFSObject storageSFSO = null;
    public static ISFSObject extraSettingsSFSO = null;
    public static ISFSObject boundarySFSO = null;
    public static ISFSObject alertSFSO = null;
    public static ISFSObject previewSFSO = null;

    public static event Action Onstoragedetails = () => { };
    public static event Action OnExtraSettingsUpdate = () => { };
    public static event Action OnBoundarySettingsUpdate = () => { };
    public static event Action AlertsUpdate = () => { };
    public static event Action previewUpdate = () => { };
    public static event Action scanSettingsUpdate = () => { };

    /// <summary>
    /// Raises Onstoragedetails only when the variable exists and holds an object.
    /// </summary>
    void storagedetails() {
        storageSFSO = myRoom.GetVariable("storagedetails")?.GetSFSObjectValue();
        if (storageSFSO != null)
        {
            Onstoragedetails();
        }
    }
    /// <summary>
    /// Caches the object and notifies listeners; unlike storagedetails, it raises the event
    /// whenever the variable exists.
    /// </summary>
    void extra_settings()
    {
        Debug.Log("Room variable extra_settings updated");
        RoomVariable extra_settingsVar = myRoom.GetVariable("extra_settings");
        if (extra_settingsVar != null)
        {
            extraSettingsSFSO = extra_settingsVar.GetSFSObjectValue();
            OnExtraSettingsUpdate();
            Debug.Log("boundary_settings " + extraSettingsSFSO.ToJson());

        }
    }
    void boundary_settings()
    {
        
        Debug.Log("Room variable boundary_settings updated");
        RoomVariable boundary_settingsVar = myRoom.GetVariable("boundary_settings");
        if (boundary_settingsVar != null)
        {
            boundarySFSO = boundary_settingsVar.GetSFSObjectValue();
            OnBoundarySettingsUpdate();
        }
    }
    void alertsstatus() {
        RoomVariable val = myRoom.GetVariable("alertsstatus");
        if (val != null)
        {
            alertSFSO = val.GetSFSObjectValue();
            AlertsUpdate();
        }
    }
    void PreviewImages()
    {
        Debug.Log("preview");        
        RoomVariable val = myRoom.GetVariable("preview");
        if (val != null)
        {
            previewSFSO = val.GetSFSObjectValue();
            previewUpdate();
        }
    }
    /// <summary>
    /// Registered for "activestreamsterio" and called on join, but it only writes a log line.
    /// </summary>
    void ActiveStreamStereo()
    {
        Debug.Log("check stereo");
    }
    /// <summary>
    /// A value of 1 switches the video mode to MONO. CheckAutoTakeOff runs whenever the variable
    /// exists, and it only acts when the mode is already MONO.
    /// </summary>
    void ActiveStreamNormal()
    {
        RoomVariable normalVideo = myRoom.GetVariable("activestreamnormal");
        if (normalVideo != null)
        {
            if (normalVideo.GetIntValue() == 1)
            {
                DroneSettings.videoMode = VideoMode.MONO;
            }
            CheckAutoTakeOff();
        }
    }
    /// <summary>
    /// Used only in replay rooms showing mono video: it sends the takeoff command and loads the
    /// cockpit if AR objects are already loaded. It is reached both from the stream variable and
    /// from SendToCockpit.
    /// </summary>
    void CheckAutoTakeOff()
    {
        if (DroneSettings.isReplayRoom && DroneSettings.videoMode == VideoMode.MONO)
        {
            SendCommand(InputCotrol.takeoff);
            if (GameStateManager.instace.ARObjectsLoaded)
            {
                GameStateManager.instace.cockpitLoader.Load();
            }
            Debug.Log("Replay takeoff Steam :" + Time.time);
        }
    }
    /// <summary>
    /// A value of 1 switches to 360 video; any other value leaves the current mode as it is.
    /// </summary>
    void ActiveStream360()
    {
        RoomVariable val360 = myRoom.GetVariable("activestream360");
        if (val360 != null)
        {
            if (val360.GetIntValue() == 1)
            {
                DroneSettings.videoMode = VideoMode.V360;
            }
        }
    }
    public static event Action<ISFSObject> onRemoteDroneUpdate = (a) => { };
    /// <summary>
    /// Copies the scan-settings object into the static ScanSettings fields and raises
    /// scanSettingsUpdate once, only when at least one field differs from the stored values.
    /// </summary>
    void scan_settings()
    {
        RoomVariable scan_settings = myRoom.GetVariable("scan_settings");
        if (scan_settings != null)
        {
            ISFSObject settings = scan_settings.GetSFSObjectValue();
            if (settings == null) { return; }
            int photofreqval = settings.GetInt("cf");
            int photoformatindex = settings.GetInt("pf");
            int angularspeedval = settings.GetInt("av");
            int scansettings_speed = settings.GetInt("sp");
            int autoImageStart = settings.GetInt("ais");
            int scansettings_wpd = settings.GetInt("wpd");
            string scansettings_pmode = settings.GetUtfString("pmode");
            int setting_ev = settings.GetInt("ev");
            int setting_cameraHeading = settings.GetInt("csd");
            // The selected mission id is applied even when the rest of the object turns out to be
            // incomplete.
            MissionSelection.selectedMissionId = settings.GetInt("mid");
            Debug.Log("Room variable scan_settings updated "+ MissionSelection.selectedMissionId);
            // An object without "pmode" stops here, before the comparison that would call Equals
            // on it, so none of the other scan fields are applied.
            if (scansettings_pmode == null) { return; }
            // All nine values are compared, and a single difference copies all of them, so
            // listeners always see one consistent set.
            if (ScanSettings.photoformatindex!= photoformatindex || ScanSettings.photofreqval != photofreqval || ScanSettings.angularspeedval != angularspeedval || ScanSettings.scansettings_speed != scansettings_speed
                || ScanSettings.autoImageStart != autoImageStart || ScanSettings.scansettings_wpd != scansettings_wpd || !ScanSettings.scansettings_pmode.Equals(scansettings_pmode)
                || ScanSettings.setting_ev != setting_ev || ScanSettings.setting_cameraHeading != setting_cameraHeading)
            {
                ScanSettings.photoformatindex = photoformatindex;
                ScanSettings.photofreqval = photofreqval;
                ScanSettings.angularspeedval = angularspeedval;
                ScanSettings.scansettings_speed = scansettings_speed;
                ScanSettings.autoImageStart = autoImageStart;
                ScanSettings.scansettings_wpd = scansettings_wpd;
                ScanSettings.scansettings_pmode = scansettings_pmode;
                ScanSettings.setting_ev = setting_ev;
                ScanSettings.setting_cameraHeading = setting_cameraHeading;
                scanSettingsUpdate();
            }
        }
    }
    /// <summary>
    /// The integer value is stored as-is and groundAltitudeActive records that a takeoff altitude
    /// is known; the key name indicates feet.
    /// </summary>
    public void GroundAltitude()
    {
        RoomVariable takeoffaltVar = myRoom.GetVariable("takeofflocationaltInFeet");
        if (takeoffaltVar != null)
        {
            groundAltitude = takeoffaltVar.GetIntValue();
            groundAltitudeActive = true;
        }
    }
    /// <summary>
    /// Four doubles from the object are narrowed to floats: horizontal and vertical field of view,
    /// each with and without zoom.
    /// </summary>
    void dronefov()
    {
        RoomVariable dronefov = myRoom.GetVariable("dronefov");
        if (dronefov != null)
        {
            ISFSObject fov = dronefov.GetSFSObjectValue();
            if (fov == null) { return; }
            DroneSettings.hFOV = (float)fov.GetDouble("fovh");
            DroneSettings.vFOV = (float)fov.GetDouble("fovv");
            DroneSettings.hFOVZoom = (float)fov.GetDouble("fovhzoom");
            DroneSettings.vFOVZoom = (float)fov.GetDouble("fovvzoom");
            Debug.Log("FOV " + DroneSettings.hFOV + "  " + DroneSettings.vFOV + " zoom " + DroneSettings.hFOVZoom + " " + DroneSettings.vFOVZoom);
        }
    }
    /// <summary>
    /// Only the strings "publish" and "done" change the video state; any other value is only
    /// logged. ProcessctrRtmpUrl applies the same rule to the "ctrRtmpUrl" variable.
    /// </summary>
    void GameStatusVar()
    {
        RoomVariable gameStatus = myRoom.GetVariable("gameState");
        if (gameStatus != null)
        {
            ISFSObject gameStatusObj = gameStatus.GetSFSObjectValue();
            if (gameStatusObj == null) { return; }
            string stream = gameStatusObj.GetUtfString("video");
            Debug.Log("stream " + stream);
            if (stream == "publish")
            {
                onVideoPublish();
                videoPublished = true;
            }
            else if (stream == "done")
            {
                videoPublished = false;
                onVideoEnd();
            }
        }
    }
    /// <summary>
    /// ref point
    /// </summary>
    public double refLongitude;
    public double refLatitude;
    public bool isRefPointSet = false;
    
    /// <summary>
    /// A status of 1 marks the reference point as set and reads its coordinates. Any other status
    /// clears the flag and leaves the last coordinates in place.
    /// </summary>
    void RefPoint()
    {
        Debug.Log("ref Point");
        RoomVariable refpoint = myRoom.GetVariable("refpoint");
        if (refpoint != null)
        {
            ISFSObject obj = refpoint.GetSFSObjectValue();
            isRefPointSet = (obj.GetInt("status") == 1);
            if (isRefPointSet)
            {
                refLongitude = obj.GetDouble("lng");
                refLatitude = obj.GetDouble("lat");
                Debug.Log("lng " + refLongitude + " lat " + refLatitude);
            }
        }
    }
    /// <summary>
    /// Both ids must be positive before the server is told the mission set is ready. For example,
    /// missionId 5 with levelId 0, or a missing levelId, raises OnReactivateMset instead.
    /// </summary>
    void CheckMsetReady()
    {
        RoomVariable missionId = myRoom.GetVariable("missionId");
        RoomVariable levelId = myRoom.GetVariable("levelId");
        int lid = 0;
        int mid = 0;
        if (missionId != null)
        {
            mid = missionId.GetIntValue();
        }
        if (levelId != null)
        {
            lid = levelId.GetIntValue();
        }
        if (lid > 0 && mid > 0)
        {
            ISFSObject data = new SFSObject();
            data.PutInt("rId", DroneSettings.roomID);
            this.SendExtentionResponce("$Unity.msetready", data);
            Debug.Log("msetready sending");
        }
        else
        {
            Debug.Log("mset reactivate");
            OnReactivateMset();
        }
    }
    /// <summary>
    /// Ignored until a room is joined. For each changed variable name the fixed handler runs first
    /// and the dynamically registered listeners run after it, and then two names handled only here
    /// are checked.
    /// </summary>
    void onRoomVarsUpdate(BaseEvent evt)
    {
        if (myRoom == null) { return; }
        // The two Network singletons get the raw event before this class's own handlers run.
        Network.NetworkVariables.Instance.ProcessVars(evt);
        Network.NetworkManager.Instance.ProcessVars(evt);
        List<string> changedVars = (List<string>)evt.Params["changedVars"];
        foreach (string varName in changedVars)
        {
            if (roomVarsDic.ContainsKey(varName))
            {
                roomVarsDic[varName]();
            }

            // A listener entry can exist with a null delegate after removal, and a variable can
            // vanish, so both are checked before the call.
            if (roomvars.ContainsKey(varName))
            {
                RoomVariable val = GetRoomVariable(varName);
                if (null != roomvars[varName] && null != val)
                {
                    roomvars[varName](val);
                }
            }
        }
        // The video resolution variable has no dictionary entry and is read directly here.
        if (changedVars.Contains("hstream_res"))
        {
            ReadStreamRes();
        }
        // Stores whether full commands are on (value 1) and raises onFullCommands whether the
        // value is on or off.
        if (changedVars.Contains("isFullCommands")) {
            RoomVariable val = myRoom.GetVariable("isFullCommands");
            if (val != null)
            {
                isFullCommands = val.GetIntValue() == 1;
                if (onFullCommands != null) {
                    onFullCommands();
                }
            }
        }
    }
    /// <summary>
    /// Applies only to the user in the left seat. The value "pilot" grants full control, and the
    /// type string is applied through SetPilotType.
    /// </summary>
    void UpdateLeftSeatPilotType()
    {
        if (DroneSettings.seatPlace == SeatPlace.LEFT)
        {
            RoomVariable pilot_type = Network.NetworkManager.Instance.GetRoomVariable("left_seat_pilot_type");
            if (pilot_type != null)
            {
                string type = pilot_type.GetStringValue();
                isFullControl = (type == "pilot");
                FullControlActive(isFullControl);
                SetPilotType(type);
                Debug.Log("left pilot type " + type);
            }
        }
    }
    /// <summary>
    /// The right seat always maps "pilot" to "copilot", so a right-seat user is never made main
    /// pilot here, and full control is granted for "copilot".
    /// </summary>
    void UpdateRightSeatPilotType()
    {
        if (DroneSettings.seatPlace == SeatPlace.RIGHT)
        {
            RoomVariable pilot_type = Network.NetworkManager.Instance.GetRoomVariable("right_seat_pilot_type");
            if (pilot_type != null)
            {
                string type = pilot_type.GetStringValue();
                if (type == "pilot")
                {
                    type = "copilot";
                }
                isFullControl = (type == "copilot");
                FullControlActive(isFullControl);
                SetPilotType(type);
                Debug.Log("right pilot type " + type);
            }
        }
    }
    /// <summary>
    /// Static callbacks start with empty handlers so the seat-type updates can invoke them without
    /// null checks.
    /// </summary>
    public static System.Action<bool> FullControlActive = (a) => { };
    public static bool isFullControl = false;
    public static bool videoPublished = true;
    /// <summary>
    /// Maps the type string onto DroneSettings. "pilot" also sets main-pilot, control and left
    /// seat; "copilot" sets the right seat. Any other string, an empty one included, changes
    /// nothing.
    /// </summary>
    void SetPilotType(string type)
    {
        Debug.Log("pilot type " + type);
        if (type == "pilot")
        {
            DroneSettings.userType = UserType.PILOT;
            DroneSettings.isMainPilot = true;
            DroneSettings.canControl = true;
            DroneSettings.isObserver = false;
            DroneSettings.seatPlace = SeatPlace.LEFT;
        }
        else if (type == "copilot")
        {
            DroneSettings.userType = UserType.COPILOT;
            DroneSettings.isObserver = false;
            DroneSettings.seatPlace = SeatPlace.RIGHT;
        }
        else if (type == "camera")
        {
            DroneSettings.userType = UserType.CAMERA_OBSERVER;
            DroneSettings.isObserver = false;
        }
        else if (type == "observer")
        {
            DroneSettings.userType = UserType.OBSERVER;
            DroneSettings.isObserver = true;
        }
    }
    /// <summary>
    /// Reads the width and height of the video stream from the "hstream_res" object and leaves the
    /// stored size alone when the object is missing.
    /// </summary>
    void ReadStreamRes() {
        ISFSObject sfso = myRoom.GetVariable("hstream_res")?.GetSFSObjectValue();
        if (sfso != null)
        {
            DroneSettings.videoWidth = sfso.GetInt("w");
            DroneSettings.videoHeight = sfso.GetInt("h");
            Debug.Log("ReadStreamRes " + DroneSettings.videoWidth + "  " + DroneSettings.videoHeight);
        }
    }
    public static event Action<int> UpdatePublicObserverCount = (int a) => { };
    /// <summary>
    /// The count is passed to UpdatePublicObserverCount before it is stored, so listeners that read
    /// DroneSettings.publicObserverCount inside the event still see the previous value.
    /// </summary>
    void ProcessPilot_observer_count()
    {
        RoomVariable pilot_observer_countVar = myRoom.GetVariable("pilot_observer_count");
        if (pilot_observer_countVar != null)
        {
            int publicObserverCount = pilot_observer_countVar.GetIntValue();
            UpdatePublicObserverCount(publicObserverCount);
            DroneSettings.publicObserverCount = publicObserverCount;
        }
    }
    
    /// <summary>
    /// On "publish", onVideoPublish runs before videoPublished is set, so listeners see the old
    /// flag. On "done", the flag is cleared before onVideoEnd runs.
    /// </summary>
    void ProcessctrRtmpUrl()
    {
        RoomVariable stream = myRoom.GetVariable("ctrRtmpUrl");
        if (stream != null)
        {
            string rtmpStatus = stream.GetStringValue();
            Debug.Log("stream " + rtmpStatus);
            if (rtmpStatus == "publish")
            {
                onVideoPublish();
                videoPublished = true;
            }
            else if (rtmpStatus == "done")
            {
                videoPublished = false;
                onVideoEnd();
            }
        }
    }
    public static System.Action onVideoEnd = () => { };
    public static System.Action onVideoPublish = () => { };
    /// <summary>
    /// Only the main pilot writes the "control" room variable: leftControl true stores 0 (left
    /// seat) and false stores 1 (right seat). UpdateUserControl then runs on every client.
    /// </summary>
    public void ChangeUserControl(bool leftControl)
    {
        if (DroneSettings.isMainPilot) {
            DroneSettings.userControl = !leftControl ? 1 : 0;
            RoomVariable controlStatus = new SFSRoomVariable("control", DroneSettings.userControl);
            sfs.Send(new SetRoomVariablesRequest(new RoomVariable[] { controlStatus }));
        }
    }
    /// <summary>
    /// Written as 1 when the user joins the room and as 0 from OnDestroy, so the room shows whether
    /// the left seat is occupied.
    /// </summary>
    public void SetLeftUserStatus(int value)
    {
        RoomVariable controlStatus = new SFSRoomVariable("leftpilotstatus", value);
        sfs.Send(new SetRoomVariablesRequest(new RoomVariable[] { controlStatus }));
    }
    public void SetRighttUserStatus(int value)
    {
        RoomVariable controlStatus = new SFSRoomVariable("rightpilotstatus", value);
        sfs.Send(new SetRoomVariablesRequest(new RoomVariable[] { controlStatus }));
    }
    /// <summary>
    /// Recomputes local control from the shared "control" value. 0 hands control to the left seat
    /// and 1 to the right seat, and every other client loses it. For example, control 1 on a
    /// left-seat user sets canControl false.
    /// </summary>
    public void UpdateUserControl()
    {
        RoomVariable controlStatus = myRoom.GetVariable("control");
        if (controlStatus != null)
        {
            DroneSettings.userControl = controlStatus.GetIntValue();
        }
        DroneSettings.canControl = false;
        if (DroneSettings.userControl == 0 && DroneSettings.seatPlace == SeatPlace.LEFT)
        {
            DroneSettings.canControl = true;
        }
        if (DroneSettings.userControl == 1 && DroneSettings.seatPlace == SeatPlace.RIGHT)
        {
            DroneSettings.canControl = true;
        }

        onControlChanged(DroneSettings.userControl);
        if (DroneSettings.canControl)
        {
            // Only the user who now controls the drone reports whether a headset is present.
            RoomVariable headSetStatus = new SFSRoomVariable("headSet", OVRTemp.isHmdPresent);
            Network.NetworkManager.Instance.SendRoomVariable(headSetStatus);
        }
    }
    /// <summary>
    /// Reads the persistent cockpit flag and, when it is true and the cockpit is not already
    /// loading, starts the mission through SendToCockpit.
    /// </summary>
    void UpdateCockpit() {
        RoomVariable cockpitStatus = myRoom.GetVariable("isCockpit");
        IsCockpit = cockpitStatus.GetBoolValue();
        Debug.Log("UpdateCockpit IsCockpit" + IsCockpit);
        if (IsCockpit && (!GameStateManager.instace.IsLoaingCockpit())) {
            SendToCockpit();
        }
    }
    /// <summary>
    /// Sets the local user's PrivilegeId to 2 and sends "isCockpit" marked as persistent, so the
    /// value stays in the room after this user leaves.
    /// </summary>
    public void SendCockpitState(bool isCockPit)
    {
        Debug.Log("send  IsCockpit " + isCockPit);
        sfs.MySelf.PrivilegeId = 2;
        RoomVariable cockpitStatus = new SFSRoomVariable("isCockpit", isCockPit);
        cockpitStatus.IsPersistent = true;
        sfs.Send(new SetRoomVariablesRequest(new RoomVariable[] { cockpitStatus }));
    }
    void onUserVarsUpdate(BaseEvent evt)
    {
    }
    #endregion
    #region Server_Error
    // Handle connection to SmartFoxServer
    // error
    public static event Action<string> onLoginError = (string a) => { };
    /// <summary>
    /// Disconnects right away and passes the server's error text to onLoginError; the loop only
    /// logs which keys the event carried.
    /// </summary>
    void OnLoginError(BaseEvent evt)
    {
        sfs.Disconnect();
        Debug.Log("OnLoginError " + (String)evt.Params["errorMessage"]);
        onLoginError((String)evt.Params["errorMessage"]);
        foreach (String key in evt.Params.Keys)
        {
            Debug.Log("key " + key);
        }
    }

    /// <summary>
    /// Sends a fixed haptics payload for the right hand: five zero entries each for force feedback
    /// and buzz, with a duration of 1 for both.
    /// </summary>
    public void SendHaptic()
    {
        ISFSObject sfso = new SFSObject();
        sfso.PutBool("isLeftHand", false);
        sfso.PutIntArray("ffb", new int[5]);
        sfso.PutDouble("ffbDuration", 1f);
        sfso.PutIntArray("buzz", new int[5]);
        sfso.PutDouble("buzzDuration", 1f);
        SmartfoxManager.instance.SendPublicMessage("sghaptics", sfso);
    }
    public float lastServerPing;
    float waitingTime = 0f;
    int reconnectCount = 0;
    /// <summary>
    /// Runs the PING watchdog, pumps SmartFox events and counts time spent in the room. The pumping
    /// must happen every frame because ThreadSafeMode holds all events until ProcessEvents.
    /// </summary>
    void Update()
    {
        if (serverPingTest)
        {
            // Once PINGs have started, 15 seconds without one while in a room counts as a stall.
            // lastServerPing is reset after each stall, so the next check comes another 15 seconds
            // later.
            if (isRoomJoined && (Time.time - lastServerPing) > 15)
            {
                reconnectCount++;
                // reconnectCount is reset only by a fresh PING, so a fourth stall in a row without
                // one gives up and resets the whole session instead of trying to log in again.
                if (reconnectCount > 3)
                {
                    Debug.Log("failed connect to server");
                    reconnectCount = 0;
                    ResetAll();

                    return;
                }
                lastServerPing = Time.time;
                Debug.Log("dissconnect detect");
                onSFSDisconnect?.Invoke();
                if (sfs != null && sfs.IsConnected)
                {
                    Debug.Log("dissconnect login");
                }
                else
                {
                    Debug.Log("dissconnect connect");
                }
                if (sfs != null)
                {
                    sfs.Disconnect();
                }
                // Relogin builds a brand new client; the old one was disconnected just before so
                // its events cannot mix with the new session.
                Relogin();
            }            
            else
            {
                waitingTime = 0f;
            }
        }
        //Update smartfox Client, this needs up to be called at least 10 times per second
        if (sfs != null)
        {
            sfs.ProcessEvents();
        }
        if (myRoom == null) { return; }
        // Grows only while a room is set; SendAudioData uses it to hold back voice for the first
        // second.
        roomJoinTime += Time.deltaTime;
    }

    public float roomJoinTime = 0.0f;
    public bool groundAltitudeActive = false;
    public float groundAltitude = 0;
    public ISFSObject gameState = null;
    public double current_longitude = 0;
    public double current_latitude = 0;
    public float current_altitude = 0;
    public float current_tilt = 0;
    public float current_yaw = 0;
    public bool isTakeOff = false;
    public bool isControlsEnabled = false;
    /// <summary>
    /// Only logs; the actual shutdown work runs in WantsToQuit and CloseAPP.
    /// </summary>
    void OnApplicationQuit()
    {
        Debug.Log("OnApplication Quit smartfox" + Time.time);
    }

    /// <summary>
    /// Shares the local compass, video lag, AR altitude and units with the room; other clients
    /// apply them in compass_lag. The compass is truncated, so 12.9 is sent as 12.
    /// </summary>
    public void SendSetting(float compass, float videoLag, int altitude)
    {
        if (myRoom != null)
        {
            ISFSObject obj = new SFSObject();
            obj.PutDouble("video_lag", videoLag);
            obj.PutInt("compass", (int)compass);
            obj.PutInt("arAlt", altitude);
            obj.PutBool("units", DroneSettings.isMetricUnits);
            sfs.Send(new PublicMessageRequest("compass_lag", obj));
        }
    }
    /// <summary>
    /// Sends the vertical tilt and always resets pan to 0 in the same message.
    /// </summary>
    public void SendTilt(int value)
    {
        if (myRoom != null)
        {
            ISFSObject obj = new SFSObject();
            obj.PutInt("tilt", value);
            obj.PutInt("pan", 0);
            sfs.Send(new PublicMessageRequest("pt_vset", obj));
        }
    }
    public void SendTiltH(int value)
    {
        if (myRoom != null)
        {
            ISFSObject obj = new SFSObject();
            obj.PutInt("pan", value);
            sfs.Send(new PublicMessageRequest("pt_hset", obj));
        }
    }

    public void SendTiltReset()
    {
        if (myRoom != null)
        {
            sfs.Send(new PublicMessageRequest("pt_reset"));
        }
    }
    public void SendZoomReset() {
        if (myRoom != null)
        {
            sfs.Send(new PublicMessageRequest("reset_zoom"));
        }
    }
    public void SendZoomIn1(int value)
    {
        if (myRoom != null)
        {
            ISFSObject obj = new SFSObject();
            obj.PutInt("s", value);
            sfs.Send(new PublicMessageRequest("ZOOM_IN", obj));
        }
    }
    public void SendZoomOut1(int value)
    {
        if (myRoom != null)
        {
            ISFSObject obj = new SFSObject();
            obj.PutInt("s", value);
            sfs.Send(new PublicMessageRequest("ZOOM_OUT", obj));
        }
    }

    /// <summary>
    /// Unlike most senders here, this one does not check for a joined room before sending.
    /// </summary>
    public void SendButttonStatus(int buttonId, int option) {
        ISFSObject obj = new SFSObject();
        obj.PutInt("id", buttonId);
        obj.PutInt("op", option);
        sfs.Send(new PublicMessageRequest("button", obj));
    }
    // sending command
    public void SendCommand(string command)
    {
        if (myRoom != null)
        {
            sfs.Send(new PublicMessageRequest(command));
        }
    }
    /// <summary>
    /// Clamps a stick value to the range -100 to 100; for example 150 becomes 100 and -130 becomes
    /// -100.
    /// </summary>
    int BoundValue(int val) {
        if (val < -100) val = -100;
        else if (val > 100) val = 100;
        return val;
    }
    /// <summary>
    /// Packs one frame of stick input into the "multi" message and also records it through
    /// DataCaptureManager.
    /// </summary>
    public void SendCommandMulti(int yaw, int move, int moveSide, int up, bool isCameraMode)
    {
        // In camera mode the sideways and vertical axes are zeroed and isForGimbal is sent as 1,
        // leaving only yaw and forward movement.
        if (isCameraMode)
        {
            moveSide = 0;
            up = 0;
        }
        if (myRoom != null)
        {
            ISFSObject obj = new SFSObject();
            obj.PutInt("yaw", BoundValue(yaw));
            obj.PutInt("pitch", BoundValue(moveSide));
            // Forward movement is sent as negated roll, and sideways movement goes out as pitch.
            // For example, move 40 and moveSide 10 send roll -40 and pitch 10.
            obj.PutInt("roll", BoundValue(-move));
            obj.PutInt("gaz", BoundValue(up));
            obj.PutInt("ut", (int)DroneSettings.userType);
            int isForGimbal = isCameraMode ? 1 : 0;
            obj.PutInt("isForGimbal", isForGimbal);
            SendPublicMessage("multi", obj);
            DataCaptureManager.Instance.AddInputCommand(obj.ToJson());
        }
    }
    /// <summary>
    /// Tells the server extension to start audience feedback for a given room and request id, then
    /// broadcasts "audienceStart" so clients raise OnTourismAudineceStart.
    /// </summary>
    public void SendAudienceStart(int roomid, int requestID)
    {
        if (myRoom != null)
        {
            ISFSObject outObj = new SFSObject();
            outObj.PutInt("rId", roomid);
            outObj.PutInt("id", requestID);
            SendExtentionResponce("$Unity.start_audience_feedback", outObj);
            sfs.Send(new PublicMessageRequest("audienceStart"));
        }
    }
    public void SendTourismMapClick(int buttonId)
    {
        if (myRoom != null)
        {
            ISFSObject obj = new SFSObject();
            obj.PutInt("bId", buttonId);
            sfs.Send(new PublicMessageRequest("tmap", obj));
        }
    }

    public void SendPlaceDetailClose()
    {
        if (myRoom != null)
        {
            sfs.Send(new PublicMessageRequest("placeClose"));
        }
    }

    public void SendHelpState(int active)
    {
        if (myRoom != null)
        {
            ISFSObject obj = new SFSObject();
            obj.PutInt("active", active);
            sfs.Send(new PublicMessageRequest("help", obj));
        }
    }

    public void SendSoundLevel(int level)
    {
        if (myRoom != null)
        {
            ISFSObject obj = new SFSObject();
            obj.PutInt("level", level);
            sfs.Send(new PublicMessageRequest("sound", obj));
        }
    }

    /// <summary>
    /// Joins the command and value with a colon, so ("zoom", 3) sends "zoom:3"; it does not check
    /// for a joined room.
    /// </summary>
    public void SendCommand(string command, int value)
    {
        sfs.Send(new PublicMessageRequest(command + ":" + value));
    }

    public void PUNRoomCreated()
    {
        sfs.Send(new PublicMessageRequest("AudioReset"));
    }
    public void SendLandCommand()
    {
        Debug.Log("landing ");
        sfs.Send(new PublicMessageRequest(InputCotrol.land));
    }
    public void SendHomeCommand()
    {
        Debug.Log("landing ");
        sfs.Send(new PublicMessageRequest(InputCotrol.home));
    }
    public void SendRecordCommand()
    {
        Debug.Log("record ");
        sfs.Send(new PublicMessageRequest("record"));
    }

    public void SendStopRecordCommand()
    {
        Debug.Log("stoprecord ");
        sfs.Send(new PublicMessageRequest("stoprecord"));
    }
    /// <summary>
    /// Disconnects and stops the ping watchdog so Update does not start a Relogin after a
    /// deliberate logout.
    /// </summary>
    public void OnLogoutButtonClick()
    {
        if (sfs != null)
        {
            sfs.Disconnect();
        }
        isRoomJoined = false;
        serverPingTest = false;
    }
    /// <summary>
    /// During a full shutdown, a seated user first sets its seat status to 0 and then disconnects.
    /// shuttingDown is set so OnConnectionLost ignores the disconnect. CloseAPP also calls this
    /// method directly.
    /// </summary>
    void OnDestroy()
    {
        if (isAllConnectionCloded)
        {
            if (sfs != null)
            {
                if (!DroneSettings.isObserver)
                {
                    if (DroneSettings.seatPlace == SeatPlace.LEFT)
                    {
                        SetLeftUserStatus(0);
                    } else if (DroneSettings.seatPlace == SeatPlace.RIGHT)
                    {
                        SetRighttUserStatus(0);
                    }
                }
                sfs.Disconnect();

                sfs = null;
            }
            shuttingDown = true;
            Debug.Log("Smartfox dissconnect " + Time.time);
        }
        // Reached on every destroy, and disconnects any client the block above did not already
        // clear.
        if (sfs != null)
        {
            sfs.Disconnect();
        }
        Debug.Log("Destroy " + Time.time);
    }
    /// <summary>
    /// Reads the display name from the user's "us" variable and returns an empty string when there
    /// is no room, no such user or no profile.
    /// </summary>
    public string GetUserName(int sfsId)
    {
        if (myRoom != null)
        {
            UserVariable uv = myRoom.GetUserById(sfsId)?.GetVariable("us");
            if (uv != null)
            {
                return uv.GetSFSObjectValue().GetUtfString("name");
            }
        }

        return "";
    }
    void printUserMessage(User user, string message)
    {

    }

    /// <summary>
    /// Ignored while shutting down or quitting. A "kick" reason resets the whole session; other
    /// reasons only raise onSFSDisconnect, and recovery is left to the ping watchdog in Update once
    /// PINGs have started.
    /// </summary>
    void OnConnectionLost(BaseEvent evt)
    {
        Debug.Log("OnConnectionLost");
        if (shuttingDown || isQuiting)
        {
            return;
        }
        onSFSDisconnect?.Invoke();
        String reason = (String)evt.Params["reason"];
        Debug.Log("OnConnectionLost reason " + reason);
        if (reason == "kick")
        {
            ResetAll();
        }
    }
    /// <summary>
    /// Applies the remaining room variables right after a join, then waits three seconds before
    /// reading the "ctrRtmpUrl" stream state.
    /// </summary>
    IEnumerator CheckRoomVariable()
    {
        GameStatusVar();
        storagedetails();
        boundary_settings();
        extra_settings();
        leftpilotavatarDummy();
        PilotSettings();
        UpdateLeftSeatPilotType();
        UpdateRightSeatPilotType();
        activeMarkerMissionId();
        appmodeChange();
        yield return new WaitForSeconds(3);
        ProcessctrRtmpUrl();
    }
    /// <summary>
    /// Sends a GET to the replay-start URL for the current replay flight; the response is not read.
    /// </summary>
    IEnumerator ReplayRoomVideoStart()
    {
        Debug.Log("Replay video Start:" + Time.time);
        using (UnityWebRequest uwr = UnityWebRequest.Get(DroneSettings.GetUrl("ReplayStart", DroneSettings.replayFlightId + "")))
        {
            yield return uwr.SendWebRequest();
        }
    }
    /// <summary>
    /// SEND EVENT
    /// </summary>
    public void SendSingleEvent(ISFSObject sfso) {
        ISFSObject eventsObj = new SFSObject();
        ISFSArray array = new SFSArray();
        array.AddSFSObject(sfso);
        eventsObj.PutSFSArray("events", array);
        SmartfoxManager.instance.SendPublicMessage("events", eventsObj);
    }
    // Handle joining a room
    void OnRoomJoin(BaseEvent evt)
    {
        Debug.Log("OnRoomjoin");
        lastServerPing = Time.time;
        connectCount++;
        isRoomJoined = true;
        // Cleared so the first "SVS" settings response after this join is applied, even if
        // settings were loaded in an earlier session.
        settingLoaded = false;
        Room room = (Room)evt.Params["room"];
        myRoom = room;
        #region En_Var_Receive
        List<RoomVariable> roomVars = room.GetVariables();
        RoomVariable cockpitStatus = room.GetVariable("isCockpit");
        if (cockpitStatus != null)
        {
            IsCockpit = cockpitStatus.GetBoolValue();
            Debug.Log("Room IsCockpit" + IsCockpit);
        }
        // The full game state is requested only when the room is in cockpit mode or is a replay;
        // the reply is handled by GameState through extensionDic.
        if (IsCockpit || DroneSettings.isReplayRoom)
        {
            ISFSObject outObj = new SFSObject();
            outObj.PutInt("rId", DroneSettings.roomID);
            SendExtentionResponce("$Unity.gamestate", outObj);
            Debug.Log("gamestate req sent");
        }
        else
        {
            Debug.Log("IsCockpit no value  " + roomVars.Count);
        }
        // Asks for the current UI state with an empty state string, sent through the same "events"
        // wrapper as SendSingleEvent callers.
        ISFSObject uiStateEvent = new SFSObject();
        uiStateEvent.PutUtfString("id", "get_ui_state");
        uiStateEvent.PutUtfString("type", "update");
        uiStateEvent.PutUtfString("state", "");
        SendSingleEvent(uiStateEvent);
        #endregion
        // Only the main pilot writes here: canControl true claims control for the left seat and
        // false hands it to the right seat.
        ChangeUserControl(DroneSettings.canControl);
        if (DroneSettings.isSector)
        {
            ISFSObject outObj = new SFSObject();
            outObj.PutInt("rId", DroneSettings.roomID);
            SendExtentionResponce("$Unity.sectorpanellist", outObj);
        }
        if (!DroneSettings.isObserver)
        {
            if (DroneSettings.seatPlace == SeatPlace.LEFT)
            {
                SetLeftUserStatus(1);
            }
            else if (DroneSettings.seatPlace == SeatPlace.RIGHT)
            {
                SetRighttUserStatus(1);
            }
        }
        // Handlers that normally run on variable changes are called once here so values set before
        // the join are applied too.
        ReadStreamRes();
        scan_settings();
        UpdateUserControl();
        dronefov();
        GroundAltitude();
        ProcessPilot_observer_count();
        RefPoint();
        ActiveStreamStereo();
        PreviewImages();
        alertsstatus();
        GimbalUpdate();
        StartCoroutine(CheckRoomVariable());
        // isFullCommands is taken from the room value on join, but onControlStatus is raised only
        // when full commands are on.
        RoomVariable fullCommandStatus = myRoom.GetVariable("isFullCommands");
        if (fullCommandStatus != null)
        {
            ISFSObject sfsobject = new SFSObject();
            sfsobject.PutInt("s",fullCommandStatus.GetIntValue());
            isFullCommands = fullCommandStatus.GetIntValue() == 1;
            if (isFullCommands&&onControlStatus!=null) {
                onControlStatus(sfsobject);
            }
            Debug.Log(" Room full commadnds  " + fullCommandStatus.GetIntValue());
        }
        // A replay room asks for the recorded flight, shows both seat profiles, marks takeoff as
        // done and checks the normal video stream, which can start the replay takeoff.
        if (DroneSettings.isReplayRoom)
        {
            ISFSObject outObj = new SFSObject();
            outObj.PutInt("flightID", DroneSettings.replayFlightId);
            sfs.Send(new PublicMessageRequest("replayFlight", outObj));
            Debug.Log("replayFlight");
        
            UpdateLeftUser();
            UpdateRightUser();
            isTakeOff = true;
            ActiveStreamNormal();
        }

        Debug.Log(" my id " + sfs.MySelf.Id);
        Debug.Log(" room users list ");
        // Walks the users already in the room. An admin sets the admin flag, and each non-observer
        // fills in the left or right seat name and avatar, picked by the isLeft flag in its "us"
        // profile.
        foreach (User u in myRoom.UserList)
        {
            if (!u.IsItMe)
            {
                UserVariable val = u.GetVariable("us");
                if (val != null)
                {
                    ISFSObject sfso = val.GetSFSObjectValue();
                    bool isObserver = sfso.GetBool("ob");
                    Vector3 muteSpeatPos = Vector3.zero;
                    
                    string name = sfso.GetUtfString("name");
                    Debug.Log(u.Id + " userName " + name);
                    Debug.Log(u.Id + " sfso " + sfso.ToJson());
                    if (name == "admin")
                    {
                        adminUser = true;
                        OnAdminUpate(true);
                    }
                    else if (!isObserver)
                    {
                        int avatarId = sfso.GetInt("avatarId");
                        int platformType = 0;
                        if (sfso.ContainsKey("pfType")) {
                            platformType = sfso.GetInt("pfType");
                        }
                        if (sfso.GetBool("isLeft"))
                        {
                            DroneSettings.leftPilotName = sfso.GetUtfString("name");
                            DroneSettings.leftPilotAvatarId = avatarId;
                            DroneSettings.leftPilotId = sfso.GetInt("pilotId");
                            muteSpeatPos = new Vector3(-1f, 0f, 0f);
                            if (onLeftUserUpdate != null) {
                                onLeftUserUpdate(u.Id, DroneSettings.leftPilotName, avatarId, platformType);
                            }
                        }
                        else
                        {
                            DroneSettings.rightpilotName = sfso.GetUtfString("name");
                            DroneSettings.rightPilotAvatarId = avatarId;
                            muteSpeatPos = new Vector3(1f, 0f, 0f);
                            if (onRightUserUpdate != null) {
                                onRightUserUpdate(u.Id, DroneSettings.rightpilotName, avatarId, platformType);
                            }
                        }
                        if (onUpdateNames != null) {
                            onUpdateNames();
                        }
                    }
                }
            }
        }

        // Settings that arrive through the "SVS" extension response are applied only once per
        // join, guarded by settingLoaded.
        sfs.Send(new PublicMessageRequest("settings_request"));
        
        Network.NetworkVariables.Instance.ReadVars();

        // Every client keeps the floating screen's layout, so the singleton and its "xrscreen" listener exist on each.
        XRScreenManager xrScreenManager = XRScreenManager.Instance;
        // The main pilot pushes all AR markers and the screen layout so the room matches its
        // state; OnUserEnterRoom repeats this for each newcomer.
        if (DroneSettings.isMainPilot)
        {
            sfsPublicMessages.sendAllMakers();
            XRScreenManager.Instance.SendScreenData();
        }
        // Only reconnects raise onSFSConnect; the first join of the app's lifetime does not.
        if (connectCount>1)
        {
            onSFSConnect();
        }
        // Reports status 1 on join; CloseAndExitApp sends status 0 through the same coroutine on
        // exit.
        StartCoroutine(SendVideoServerNotification(1));
    }
    /// <summary>
    /// Notifies the video server of a connection change with type 1 and the given status; errors
    /// are only logged.
    /// </summary>
    IEnumerator SendVideoServerNotification(int status)
    {
        using (UnityWebRequest uwr = UnityWebRequest.Get(DroneSettings.GetUrl("ConnectionCount", DroneSettings.videoServer + "&type=1" + "&status=" + status)))
        {
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log("Error");
            }
        }
    }
    public static event System.Action OnReactivateMset = () => { };
    /// <summary>
    /// A failed join is only logged; nothing here retries it or resets state.
    /// </summary>
    void OnRoomJoinError(BaseEvent evt)
    {
        Debug.Log("Room join failed: " + (string)evt.Params["errorMessage"]);
    }
    /// <summary>
    /// Applies a seat profile object to the left or right pilot fields based on its isLeft flag and
    /// raises the matching seat event with the profile's own "sid". pfType defaults to 0 when
    /// absent.
    /// </summary>
    void UpdateUser(ISFSObject sfso) {
        int avatarId = sfso.GetInt("avatarId");
        int platformType = 0;
        if (sfso.ContainsKey("pfType"))
        {
            platformType = sfso.GetInt("pfType");
        }
        if (sfso.GetBool("isLeft"))
        {
            DroneSettings.leftPilotName = sfso.GetUtfString("name");
            DroneSettings.leftPilotAvatarId = avatarId;
            if (onLeftUserUpdate != null)
            {
                onLeftUserUpdate(sfso.GetInt("sid"), DroneSettings.leftPilotName, avatarId, platformType);
            }
        }
        else
        {
            DroneSettings.rightpilotName = sfso.GetUtfString("name");
            DroneSettings.rightPilotAvatarId = avatarId;
            if (onRightUserUpdate != null)
            {
                onRightUserUpdate(sfso.GetInt("sid"), DroneSettings.rightpilotName, avatarId, platformType);
            }
        }
        if (onUpdateNames != null)
        {
            onUpdateNames();
        }
    }
    // Handle reception of private messages
    void OnPrivateMessage(BaseEvent evt)
    {
        User sender = (User)evt.Params["sender"];
        string message = (string)evt.Params["message"];
        if (message == "audiop")
        {
            ISFSObject outData = (SFSObject)evt.Params["data"];
            ByteArray audioData = outData.GetByteArray("da");
            int eventCode = outData.GetInt("code");
            int sId = outData.GetInt("sfsUserId");
            voipNetwork.OnReceiveEvent(eventCode, audioData.Bytes, sId);
        }
        if (sender.Id == sfs.MySelf.Id) { return; }
        printUserMessage(sender, message);
    }
    #endregion /*Server_Error*/
    /// <summary>
    /// Extension commands with a dedicated handler; a match here returns before the long command
    /// chain in OnExtensionResponse.
    /// </summary>
    Dictionary<string, ExtensionDelegate> extensionDic;
    public static ISFSObject sectorSFSO;
    public static event Action OnsectorPanel = () => { };
    public static event Action OnMapReady = () => { };
    void InitExtensionDic()
    {
        extensionDic = new Dictionary<string, ExtensionDelegate>();
        extensionDic["mapready"] = MapReady;
        extensionDic["gameState"] = GameState;
        extensionDic["sectorPanel"] = sectorPanel;
    }
    /// <summary>
    /// Caches the sector panel list that follows the "$Unity.sectorpanellist" request sent on join.
    /// </summary>
    void sectorPanel(BaseEvent evt)
    {
        sectorSFSO = (SFSObject)evt.Params["params"];
    }
    void MapReady(BaseEvent evt)
    {
        OnMapReady();
    }
    /// <summary>
    /// Restores mission progress from the server's game state into GameStateManager's
    /// DroneMissionState: rings, four shield values, command and takeoff flags, and destroyed AR
    /// objects.
    /// </summary>
    void GameState(BaseEvent evt)
    {
        gameState = (SFSObject)evt.Params["params"];
        if (gameState != null)
        {
            DroneMissionState state = GameStateManager.instace.droneMissionState;
            if (gameState.ContainsKey("sm"))
            {
                MissionSelection.selectedObject = gameState.GetSFSObject("sm");
            }
            state.RingsCollected = gameState.GetInt("rc");
            // The next ring to fly is one past the count collected, so rc 3 sets nextRingId to 4.
            DroneSettings.nextRingId = state.RingsCollected + 1;
            state.shieldFrontValue = gameState.GetFloat("fs");
            state.shieldBackValue = gameState.GetFloat("bs");
            state.shieldLeftValue = gameState.GetFloat("ls");
            state.shieldRightValue = gameState.GetFloat("rs");
            isControlsEnabled = gameState.GetBool("cmds");
            isTakeOff = gameState.GetBool("tf");
            int[] arobjectDestroyed = gameState.GetIntArray("obsd");

            if (arobjectDestroyed != null)
            {
                state.arObjectDestroyed.AddRange(arobjectDestroyed);
            }
            ISFSArray arobjectsAllStatus = gameState.GetSFSArray("ARS");
            // Per-object AR status is only loaded once at least one ring has been collected.
            if (arobjectsAllStatus != null && state.RingsCollected != 0)
            {
                for (int i = 0; i < arobjectsAllStatus.Size(); i++)
                {
                    ISFSObject sfso = arobjectsAllStatus.GetSFSObject(i);
                    state.arObjects.Add(sfso.GetInt("aOID"), sfso.GetInt("aOSt"));
                }
            }
        }
    }
    #region Smarfox_Extension_Functions

    public void SendPushToTalk() {
        SendPublicMessage("pushtotalk");
    }

    /// <summary>
    /// For the simulator drone type the room is passed explicitly; otherwise the request goes
    /// without a room, which SmartFox sends to the last joined room. Nothing is sent before a join.
    /// </summary>
    public void SendPublicMessage(string msg)
    {
        if (myRoom == null) { return; }
        if (DroneSettings.droneType == DroneSettings.DRONE_SIMULATOR)
        {
            sfs.Send(new PublicMessageRequest(msg, null, myRoom));
        }
        else
        {
            sfs.Send(new PublicMessageRequest(msg));
        }
    }

    /// <summary>
    /// Same routing as the overload above, but it also requires the room to report IsJoined, so
    /// data is not sent to a room that has been left.
    /// </summary>
    public void SendPublicMessage(string msg, ISFSObject sfso)
    {
        if (myRoom != null && myRoom.IsJoined)
        {
            if (DroneSettings.droneType == DroneSettings.DRONE_SIMULATOR)
            {
                sfs.Send(new PublicMessageRequest(msg, sfso, myRoom));
            }
            else
            {
                sfs.Send(new PublicMessageRequest(msg, sfso ));
            }
            
        }
    }

    /// <summary>
    /// Sending Smartfox Extension request
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="sfso"></param>
    public void SendExtentionResponce(string msg, ISFSObject sfso, bool useUdp = false)
    {
        if (myRoom == null)
        {
            return;
        }
        //check if we need a room or login request
        if (DroneSettings.droneType == DroneSettings.DRONE_SIMULATOR)
        {
            instance.sfs.Send(new ExtensionRequest(msg, sfso, myRoom, useUdp));
        }
        else
        {
            instance.sfs.Send(new ExtensionRequest(msg, sfso, null, useUdp));
        }
    }

    //smartfox extension responce
    void OnExtensionResponse(BaseEvent evt)
    {
        string command = (string)evt.Params["cmd"];

        // Answers with PONG and arms the watchdog. Each PING resets both the timer and the stall
        // count that Update uses.
        if (command == "$Unity.PING")
        {
            ISFSObject pong = new SFSObject();
            this.SendExtentionResponce("$Unity.PONG", pong);
            serverPingTest = true;
            //initial time
            lastServerPing = Time.time;
            reconnectCount = 0;
            return;
        }
        // UDP pings are answered over UDP and do not touch the TCP watchdog.
        if (command == "$Udp.PING")
        {
            ISFSObject pong = new SFSObject();
            this.SendExtentionResponce("$Udp.PONG", pong, true);
            return;
        }

        if(myRoom == null){return;}

        if(command == "startreplayvideo"){
            StartCoroutine( ReplayRoomVideoStart());
        }

        // NetworkManager sees every command, including those that the dictionary or the chain
        // below also handle.
        Network.NetworkManager.Instance.ProcessExtension(evt);
        if (extensionDic.ContainsKey(command))
        {
            extensionDic[command](evt);
            return;
        }

        // Battery level for a room; the sending room defaults to the local room when "roomId" is
        // absent. Public "bc" messages reach the same batteryLevel event through publicDic.
        if (command == "bc" || command == "bc_hh")
        {
            ISFSObject dataObj = (SFSObject)evt.Params["params"];
            int batteryValue = dataObj.GetInt("p");
            int roomId = DroneSettings.roomID;
            if (dataObj.ContainsKey("roomId"))
            {
                roomId = dataObj.GetInt("roomId");
            }
            batteryLevel(batteryValue, roomId);
        }

         else if (command == "$Unity.au")
        {
            ISFSObject outData = (SFSObject)evt.Params["params"];
            ByteArray audioData = outData.GetByteArray("da");
            int eventCode = outData.GetInt("co");
            int uId = outData.GetInt("uId");
            Vector3 muteSpeatPos = Vector3.zero;
            if (sfs.MySelf.Id == uId)
            {
                Debug.Log("au not required");
                return;
            }
            if (voipNetwork == null) return;
            if(!voiceUsers.Contains(uId)){
                User user = myRoom.GetUserById(uId);
                if (user == null) { return; }
                UserVariable val = user.GetVariable("us");
                
                if (val != null)
                {
                    ISFSObject sfso = val.GetSFSObjectValue();
                    bool isObserver = sfso.GetBool("ob");
                    string name = sfso.GetUtfString("name");
                    // Admins and observers are placed behind the listener at (0,0,-1), the left
                    // pilot at (-1,0,0) and the right pilot at (1,0,0). A user without a profile
                    // stays at the origin.
                    if (name == "admin" || isObserver)
                    {
                        muteSpeatPos = new Vector3(0f, 0f, -1f);
                    }
                    else if (sfso.GetBool("isLeft"))
                    {
                        muteSpeatPos = new Vector3(-1f, 0f, 0f);
                    }
                    else
                    {
                        muteSpeatPos = new Vector3(1f, 0f, 0f);
                    }
                }
                // The codec comes from the packet's "c" byte, with 1 when it is missing, while
                // frame size and sample rate are taken from the local voice settings.
                int codecB = 1;
                if (outData.ContainsKey("c"))
                {
                    codecB = outData.GetByte("c");
                }
                CodecSettings   codecSettings = new CodecSettings((Codec)(byte)codecB, voipNetwork.CodecSettings.FrameSize, voipNetwork.CodecSettings.SampleRate);
                voipNetwork.ConnectPlayer(uId.ToString(), codecSettings, muteSpeatPos);
                voiceUsers.Add(uId);
            }
            voipNetwork.OnReceiveEvent(eventCode, audioData.Bytes, uId);
        }
        else if (command == "$Udp.av")
        {
            // UDP avatar packets are forwarded only when a p2p manager exists.
            ISFSObject outData = (SFSObject)evt.Params["params"];
            if(AvatarDataSender.Instance.p2pManager!=null)
                AvatarDataSender.Instance.p2pManager.GetRemotePackets(outData);
        }
        else if (command == "daUID")
        {
            ISFSObject outData = (SFSObject)evt.Params["params"];
            int duId = outData.GetInt("droneAppUserId");
            droneAppID = duId;
            Debug.Log(" daUID "+ duId);
        }

        //Check comment
        else if (command == "CMT")
        {
            Debug.Log("ex CMT");
            ISFSObject outData = (SFSObject)evt.Params["params"];
            if (LiveCommentsManager.instance != null)
            {
                LiveCommentsManager.instance.PrintLiveMessage(outData.GetUtfString("from"), outData.GetUtfString("message"));
            }
        }

        //Check twitch Power up
        else if (command == "TRET")
        {
            ISFSObject outData = (SFSObject)evt.Params["params"];
            if (twitchPowerUp != null)
            {
                twitchPowerUp(outData);
            }
        }

        else if (command == "TFB")
        {
            ISFSObject outData = (SFSObject)evt.Params["params"];
        }
        //audency responce
        else if (command == "AUDFB")
        {
            Debug.Log("AUDFB facebook");
            ISFSObject outData = (SFSObject)evt.Params["params"];
            if (onAudienceResponce != null)
            {
                onAudienceResponce(outData);
            }
        }
        //Tourism Cocktimer
        else if (command == "tourcocktimer")
        {
            ISFSObject outData = (SFSObject)evt.Params["params"];
            Debug.Log("tourcocktimer");
            if (TourismCocktimer != null)
            {
                TourismCocktimer(outData);
            }
        }

        //Check reactions comments
        else if (command == "RET")
        {
            ISFSObject outData = (SFSObject)evt.Params["params"];
            if (LiveCommentsManager.instance != null)
            {
                LiveCommentsManager.instance.PrintReaction(outData);
            }
            Debug.Log(" angry  " + outData.GetInt("reactions_angry"));
        }
        else if (command == "xy")
        {
            // Drone position update: NaN coordinates stop processing before any event is raised.
            ISFSObject sfso = (SFSObject)evt.Params["params"];
            current_longitude = sfso.GetDouble("lng");
            current_latitude = sfso.GetDouble("lat");
            double alt = sfso.GetDouble("alt");
            int roomId= sfso.GetInt("rId");
            if (double.IsNaN(current_longitude) || double.IsNaN(current_latitude))
            {
                return;
            }
            // Altitude is scaled by 3.28084 (feet per metre), so 100 becomes 328.084;
            // DataCaptureManager still records the unscaled value.
            current_altitude = (float)alt * 3.28084f;
            if (updateMapPosition != null)
            {
                updateMapPosition(current_longitude, current_latitude, current_altitude, roomId);
            }
            // In discovery mode the altitude event is not raised, but the map position still is.
            if (!GameStateManager.IsDiscoveryMode)
            {
                if (droneAltitude != null)
                {
                    droneAltitude(current_altitude);
                }
            }
            DataCaptureManager.Instance.AddPosition(current_latitude, current_longitude, alt);
        }
        else if (command == "p_xy") {
            // Raises onRemoteDroneUpdate once for each entry in the "pilot_xy" array.
            ISFSObject sfso = (SFSObject)evt.Params["params"];
            ISFSArray pilotArray = sfso.GetSFSArray("pilot_xy");
            if (onRemoteDroneUpdate != null)
            {
                for (int i = 0; i < pilotArray.Size(); i++)
                {
                    onRemoteDroneUpdate(pilotArray.GetSFSObject(i));
                }
            }
        }
        else if (command == "s_xyz")
        {
            // Speed event for a room; the room defaults to the local one when "roomId" is absent.
            ISFSObject sfso = (SFSObject)evt.Params["params"];
            float speed = (float)sfso.GetDouble("sD");
            int roomId = DroneSettings.roomID;
            if (sfso.ContainsKey("roomId"))
            {
                roomId = sfso.GetInt("roomId");
            }
            if (droneSpeed!=null) {
                droneSpeed(speed, roomId);
            }
            DataCaptureManager.Instance.AddSpeed(speed);
        }
        else if (command == "timer")
        {
            // Negative remaining time is clamped to 0 before listeners see it.
            ISFSObject sfso = (SFSObject)evt.Params["params"];
            int seconds = sfso.GetInt("seconds");
            if (seconds <= 0)
            {
                seconds = 0;
            }
            if (updateTime != null)
            {
                updateTime(seconds);
            }
        }
        else if (command == "SVS") {
            // Room settings are applied once per join; later SVS responses are ignored until
            // OnRoomJoin clears settingLoaded.
            if (settingLoaded) { return; }
            settingLoaded = true;
            Debug.Log("SVS  ");
            ISFSObject sfso = (SFSObject)evt.Params["params"];
            roomSettings = sfso;
            Debug.Log("AR Light: " + roomSettings.GetDouble("brightness_level") + "    " + roomSettings.GetDouble("angle_above_horizon") + "   " + roomSettings.GetDouble("angle_from_north"));
            if (sfso.ContainsKey("vlt"))
            {
                DroneSettings.videoLag = (float)sfso.GetDouble("vlt");
                // Both lag keys are floored at 0.2 seconds, so 0.1 becomes 0.2. When both keys are
                // present, "video_lag_time" is applied second and wins.
                if (DroneSettings.videoLag < 0.2f)
                {
                    DroneSettings.videoLag = 0.2f;
                }
            }
            if (sfso.ContainsKey("video_lag_time"))
            {
                DroneSettings.videoLag = (float)sfso.GetDouble("video_lag_time");
                if (DroneSettings.videoLag < 0.2f)
                {
                    DroneSettings.videoLag = 0.2f;
                }
            }
            if (sfso.ContainsKey("stream_delay"))
            {
                DroneSettings.stream_delay = sfso.GetInt("stream_delay");
            }
            if (sfso.ContainsKey("auto_repair_shields_seconds"))
            {
                DroneSettings.auto_repair_shields_seconds = (float)sfso.GetDouble("auto_repair_shields_seconds");
                Debug.Log("auto_repair_shields_seconds " + DroneSettings.auto_repair_shields_seconds);
            }
            if (sfso.ContainsKey("attack_cooldown_time"))
            {
                DroneSettings.attack_cooldown_time = (float)sfso.GetDouble("attack_cooldown_time");
                Debug.Log("attack_cooldown_time " + DroneSettings.attack_cooldown_time);
            }
            if (sfso.ContainsKey("FPZoomLevel"))
            {
                DroneSettings.FPZoomLevel = (float)sfso.GetDouble("FPZoomLevel");
                Debug.Log("FPZoomLevel " + DroneSettings.FPZoomLevel);
            }
        }
        else if (command == "NOTREADY")
        {
            // NOTREADY only clears readyStatus; READY starts the mission through SendToCockpit.
            readyStatus = false;
        }
        else if (command == "READY")
        {
            Debug.Log("ready now");
            SendToCockpit();
        }
    }
    //cockpit Load ready
    public bool readyStatus = false;
    public ISFSObject roomSettings = null;
    bool settingLoaded = false;
    /// <summary>
    /// Marks the cockpit ready, runs the replay auto-takeoff check and raises onStartMission;
    /// reached from READY and from a true "isCockpit" variable.
    /// </summary>
    void SendToCockpit() {
        readyStatus = true;
        Debug.Log("sending to cokpit");
        CheckAutoTakeOff();
        if (onStartMission != null)
        {
            onStartMission();
        }
    }
    Dictionary<string, PublicMessageDelegate> publicDic;
    public static event Action<ISFSObject> OnPresetState = (ISFSObject a) => { };
    /// <summary>
    /// Public-message name to handler. "endsession" and "sessionend" share one handler, and the
    /// "_hh" variants share the handlers of their base names.
    /// </summary>
    void InitPulicDic(){
        publicDic = new Dictionary<string, PublicMessageDelegate>();
        publicDic["endsession"] = sessionend;
        publicDic["sessionstart"] = sessionstart;
        publicDic["sessionend"] = sessionend;
        publicDic["chatchannel"] = chatchannel;
        publicDic["emission"] = emission;
        publicDic["mixer_chat"] = MixerChat;
        publicDic["ring_pass"] = ring_pass;
        publicDic["compass_lag"] = compass_lag;
        publicDic["follower_compass"] = follower_compass;
        publicDic["presetTab"] = PresetTab;
    
    
        publicDic["pt_cur"] = pt_cur;
        publicDic["pt_cur_hh"] = pt_cur;
        publicDic["bc"] = battery;
        publicDic["bc_hh"] = battery;
    
        // Marker, mission, media and sync messages go to the SmartfoxPublicMessages instance; its
        // field initialiser runs before Awake calls this method, so the instance already exists.
        publicDic["AddMarker"] = sfsPublicMessages.OnAddObject;
        publicDic["RemoveMarker"] = sfsPublicMessages.OnRemoveObject;
        publicDic["AddMarkerRequest"] = sfsPublicMessages.OnAddRequest;
        publicDic["RemoveMarkerRequest"] = sfsPublicMessages.OnRemoveRequest;
        publicDic["MarkerSelect"] = sfsPublicMessages.OnARMarkerSelected;
        publicDic["dest_reached"] = sfsPublicMessages.AutoFlyDestinationReached;
        publicDic["dest_start"] = sfsPublicMessages.OnAutoFlyOnStart;
        publicDic["AllMarkers"] = sfsPublicMessages.OnAllMarkers;
        publicDic["recording_status"] = sfsPublicMessages.OnRecordVideoStatus;
        publicDic["camera_interval"] = sfsPublicMessages.OnShootPhotoMulti;
        publicDic["media_card"] = sfsPublicMessages.media_card;
        publicDic["missionload"] = sfsPublicMessages.OnMissionLoad;
        publicDic["circle_radius"] = sfsPublicMessages.RecevieRadiusUpdate;
        publicDic["locAdres"] = sfsPublicMessages.ScreenAdress;
        publicDic["ScreenLock"] = sfsPublicMessages.ScreenLock;
        publicDic["scansetsync"] = sfsPublicMessages.ScanSettingsSync;
        publicDic["settsubsyc"] = sfsPublicMessages.SettingSubTabSync;
        publicDic["capture_count"] = sfsPublicMessages.CaptureCount;

        publicDic["scanmission"] = sfsPublicMessages.ScanMission;
        publicDic["scanmissionsync"] = sfsPublicMessages.ScanMissionSync;
        publicDic["droneconnect"] = sfsPublicMessages.Droneconnect;

        publicDic["multi_dronestatus"] = sfsPublicMessages.MultiDronestatus;
        publicDic["multi_missionstatus"] = sfsPublicMessages.MultiMissionstatus;
        publicDic["multi_autopilot"] = sfsPublicMessages.MultiAutopilot;
        publicDic["media_preview"] = sfsPublicMessages.MediaPreview;
        
        publicDic["windwarning"] = sfsPublicMessages.WindWarning;
        publicDic["media_stop"] = sfsPublicMessages.MediaDownloadStop;
        publicDic["media_request_sync"] = sfsPublicMessages.MeadiaRequestSync;
        publicDic["TCHAT"] = sfsPublicMessages.TCHAT;
        publicDic["WeatherReport"] = sfsPublicMessages.WeatherReport;
        publicDic["confirm_landing"] = sfsPublicMessages.CofirmLanding;
        publicDic["returnhome"] = sfsPublicMessages.ReturnHome;
        publicDic["boundarysettingsSync"] = sfsPublicMessages.BoundarySettingsSync;
        publicDic["CrewReady"] = sfsPublicMessages.CrewReady;
    }
    public SmartfoxPublicMessages sfsPublicMessages = new SmartfoxPublicMessages();

    public void OnExit()
    {
        Application.Quit();
    }
    /// <summary>
    /// Public-message version of the battery update, reading the payload from "data" rather than
    /// "params".
    /// </summary>
    void battery(BaseEvent evt){
        ISFSObject sfso = (SFSObject)evt.Params["data"];
        int batteryValue = sfso.GetInt("p");
        int roomId = DroneSettings.roomID;
        if (sfso.ContainsKey("roomId"))
        {
            roomId = sfso.GetInt("roomId");
        }
        batteryLevel(batteryValue, roomId);
    }
    /// <summary>
    /// Moves an angle by a full turn when it jumps more than 270 degrees from the previous value.
    /// For example, previous 350 and new 10 gives 370, and previous 10 and new 350 gives -10, while
    /// a 200-degree jump is left as is.
    /// </summary>
    float UnwrapAngle(float prev_angle, float angle) {

        float diff = angle - prev_angle;
        float new_angle = angle;
        if (Mathf.Abs(diff) > 180f + 90f)
        {
            if (diff > 0f)
            {
                new_angle -= 360f;
            }
            else
            {
                new_angle += 360f;
            }
        }
        return new_angle;
    }
    public static event Action<int, int> batteryLevel = (int a, int b) => { };
    public static event Action<int, int> wifiStrength = (int a, int b) => { };
    /// <summary>
    /// Gimbal or head orientation from the drone: the screen angle is raised with pan adjusted by
    /// the magnetic declination, and "y" adds a separate tilt/pan event.
    /// </summary>
    void pt_cur(BaseEvent evt)
    {
        ISFSObject sfso = (SFSObject)evt.Params["data"];
        float horizontalTilt = 0;
        float pan = (float)sfso.GetDouble("p");
        float tilt = (float)sfso.GetDouble("t");
        float roll = (float)sfso.GetDouble("r");
        int roomId = DroneSettings.roomID;
        if (sfso.ContainsKey("roomId"))
        {
            roomId = sfso.GetInt("roomId");
        }

        screenAngle(tilt, pan + DroneSettings.magnetic_declination, roll, roomId);
        if (sfso.ContainsKey("y"))
        {
            horizontalTilt = (float)sfso.GetDouble("y");
            tiltPan(tilt, horizontalTilt, roll);
        }
        float prev_tilt_y = prev_tilt;
        // The angles are unwrapped against the values stored last time; those are only updated
        // when a head translation is present.
        horizontalTilt = UnwrapAngle(prev_actualpan, horizontalTilt);
        tilt = UnwrapAngle(prev_tilt, tilt);
        roll = UnwrapAngle(prev_roll, roll);
        Vector3 delta_angles = new Vector3(tilt, horizontalTilt, roll) - prev_angles;
        if (sfso.ContainsKey("head_translation"))
        {
            ISFSArray newTran = sfso.GetSFSArray("head_translation");
            float ht_x = getFloatValue(newTran, 0); float ht_y = getFloatValue(newTran, 1); float ht_z = getFloatValue(newTran, 2);
            // Head translation is remapped onto screen axes: screen x is the negated y, screen y
            // is z and screen z is x. getFloatValue accepts float, double or int entries.
            float vps_screen_x = -ht_y;
            float vps_screen_y = ht_z;
            float vps_screen_z = ht_x;
            screenPosition(vps_screen_x, vps_screen_y, vps_screen_z);

            prev_tilt = tilt;
            prev_actualpan = horizontalTilt;
            prev_roll = roll;
            prev_angles = new Vector3(tilt, horizontalTilt, roll);
        }
    }
    float prev_tilt = 0;
    float prev_actualpan = 0;
    float prev_roll = 0;
    Vector3 prev_angles = new Vector3();
    public static event Action<float, float, float, int> screenAngle = (float a, float b, float c, int d) => { };
    public static event Action<float, float, float> screenPosition = (float a, float b, float c) => { };
    public static event Action<float, float, float, int> screenAngleFollower = (float a, float b, float c, int d) => { };
    public static event Action<float, float, float> tiltPan = (float a, float b, float c) => { };
    
    /// <summary>
    /// Hands pan/tilt set messages to the voice command player when one exists.
    /// </summary>
    void Tilt(BaseEvent evt) {
        ISFSObject dataObj = (SFSObject)evt.Params["data"];
        if (VoiceCommandsManager.instance != null)
        {
            VoiceCommandsManager.instance.PlayTiltCommands(dataObj);
        }
    }
    /// <summary>
    /// Only the main pilot starts a simulated takeoff, and only when a simulation manager exists.
    /// </summary>
    void TakeoffCommand(BaseEvent evt) {
        if (DroneSettings.isMainPilot)
        {
            if (CockpitLoader.simulationManager != null)
            {
                CockpitLoader.simulationManager.TakeOffCommand();
            }
        }
    }
    /// <summary>
    /// Feeds a simulated position into the same map, altitude and screen-angle events as real
    /// telemetry, scaling altitude by 3.28084 like the "xy" path.
    /// </summary>
    void SimlationPosition(BaseEvent evt) {
        SFSObject outData = (SFSObject)evt.Params["data"];
        double lon = outData.GetDouble("lng");
        double lat = outData.GetDouble("lat");
        float alt = outData.GetFloat("alt");
        float yaw = outData.GetFloat("yaw");
        float tilt = outData.GetFloat("tilt");
        if (updateMapPosition != null)
        {
            updateMapPosition(lon, lat, alt, DroneSettings.roomID);
        }
        if (droneAltitude != null)
        {
            droneAltitude(alt * 3.28084f);
        }
        screenAngle(tilt, yaw, 0, DroneSettings.roomID);
    }
    
    void PresetTab(BaseEvent evt)
    {
        ISFSObject obj = (ISFSObject)evt.Params["data"];
        OnPresetState(obj);
    }
    /// <summary>
    /// Stores the follower's compass offset as an integer declination.
    /// </summary>
    void follower_compass(BaseEvent evt)
    {
        ISFSObject obj = (ISFSObject)evt.Params["data"];
        DroneSettings.magnetic_declination_follower = obj.GetInt("follower_compass");
    }

    public static event Action OnCompassLag = () => { };
    public static event Action OnUnitsChanged = () => { };
    /// <summary>
    /// Applies the lag, compass, AR altitude and units sent by another client's SendSetting; the
    /// sender's own copy is ignored. OnUnitsChanged fires only when the units flag actually
    /// changes.
    /// </summary>
    void compass_lag(BaseEvent evt)
    {
        User sender = (User)evt.Params["sender"];
        if (sender.Id == sfs.MySelf.Id) { return; }
        ISFSObject obj = (ISFSObject)evt.Params["data"];
        DroneSettings.videoLag = (float)obj.GetDouble("video_lag");
        DroneSettings.magnetic_declination = obj.GetInt("compass");
        DroneSettings.arAltitude = obj.GetInt("arAlt");
        bool newIsMetricUnits = obj.GetBool("units");
        if (DroneSettings.isMetricUnits != newIsMetricUnits) {
            DroneSettings.isMetricUnits = newIsMetricUnits;
            OnUnitsChanged();
        }
        OnCompassLag();
        
    }
    /// <summary>
    /// Updates drone sound from another user's stick input, except in discovery mode.
    /// </summary>
    void DroneCommandsMulti(BaseEvent evt)
    {
        User sender = (User)evt.Params["sender"];
        ISFSObject dataObj = (SFSObject)evt.Params["data"];
        if (DroneModelManager.instance != null)
        {
            UserVariable val = sender.GetVariable("us");
            if (val != null)
            {
                val.GetSFSObjectValue().GetBool("isLeft");
            }
        }
        if (GameStateManager.gameMode != GameStateManager.DiscoveryMode)
        {
            if (DroneSoundManager.instace != null)
            {
                DroneSoundManager.instace.UpdateSound(dataObj);
            }
        }
    }

    public static event System.Action<ISFSObject> OnMixerChat = (ISFSObject a) => { };

    void MixerChat(BaseEvent evt) {
        ISFSObject dataObj = (SFSObject)evt.Params["data"];
        OnMixerChat(dataObj);
    }

    public static event System.Action<int> OnRingPassed = (a) => { };
    /// <summary>
    /// Ring passes from other users are announced through OnRingPassed; the local user's own pass
    /// counts too in a replay room.
    /// </summary>
    void ring_pass(BaseEvent evt)
    {
        User sender = (User)evt.Params["sender"];
        if (DroneSettings.isReplayRoom || sender.Id != sfs.MySelf.Id)
        {
            ISFSObject dataObj = (SFSObject)evt.Params["data"];
            OnRingPassed(dataObj.GetInt("rNum"));
            Debug.Log("ring pass");
        }
    }

    void sessionstart(BaseEvent evt)
    {
        //update info data
        DataCaptureManager.Instance.AddEvent("SessionStart");
    }

    /// <summary>
    /// Emissioon ENd
    /// </summary>
    /// <param name="evt"></param>
    void emission(BaseEvent evt) {
        Debug.Log("emission");
        User sender = (User)evt.Params["sender"];
        if (sender.Id == sfs.MySelf.Id && DroneSettings.droneType == DroneSettings.DRONE_SIMULATOR) {
            CockpitLoader.simulationManager.EndMission();
            return;
        } else {
            ISFSObject dataObj = (SFSObject)evt.Params["data"];
            int status = dataObj.GetInt("status");
            RacingController.instance?.MissionCompleteRemote(dataObj);
        }
        if (DroneSettings.isReplayRoom)
        {
            ResetAll();
        }

        DataCaptureManager.Instance.AddEvent("EndMission");
    }
    /// <summary>
    /// Records the session end and tears down the whole connection through ResetAll.
    /// </summary>
    void sessionend(BaseEvent evt)
    {
        Debug.Log("sessionend");

        DataCaptureManager.Instance.AddEvent("SessionEnd");
        ResetAll();
    }
    /// <summary>
    /// Returns the app to code entry. It leaves the room, disconnects and drops the client, clears
    /// user roles, markers, remote avatars and voice peers, and resets the config.
    /// </summary>
    void ResetAll() {
        Debug.Log("Reset All");
        DroneSettings.isReplayRoom = false;
        DroneSettings.isSessionActive = false;
        myRoom = null;
        ARMarkerManager.Instance.RemoveAllmarkers();
        // Setting this flag lets a later quit proceed at once, and lets OnDestroy skip its
        // seat-release block, since sfs is already null.
        isAllConnectionCloded = true;
        if (sfs != null)
        {
            sfs.Disconnect();
        }
        sfs = null;
        isRoomJoined = false;
        serverPingTest = false;

        GameStateManager.instace.ChangeToCodeEntry();
        isTakeOff = false;
        isControlsEnabled = false;
        DroneSettings.userType = UserType.NONE;
        DroneSettings.isObserver3d = false;
        DroneSettings.isObserver = false;
        DroneSettings.isCrew = false;
        serverPingTest = false;
        AvatarManager.Instance.RemoveAllRemoteUsers();
        if (GameStateManager.IsRaceMode)
        {
            // Mission progress is only replaced with a fresh state in race mode.
            GameStateManager.instace.droneMissionState = new DroneMissionState();
        }
        DroneSettings.rightpilotName = "";
        if (CockpitLoader.instance != null)
        {
            CockpitLoader.instance.isVideoLoaded = false;
        }
        // Every voice peer added while receiving audio is disconnected before the list is cleared,
        // so a new session registers speakers again.
        foreach (int userId in voiceUsers) {
            voipNetwork.DissconectPlayer(userId.ToString());
        }
        voiceUsers.Clear();
        ConfigLoader.Reset();
    }
    public List<int> voiceUsers = new List<int>();
    /// <summary>
    /// The first quit request starts the exit sequence and returns false (cancelling the quit)
    /// unless the connection is already closed. CloseAPP's later Application.Quit finds the flag
    /// set and lets the app quit.
    /// </summary>
    bool WantsToQuit()
    {
        Debug.Log("Player prevented from quitting." + Time.time);
        if (!isQuiting)
        {
            CloseAndExitApp();
        }
        return isAllConnectionCloded;
    }
    /// <summary>
    /// Shows the exit screen, reports status 0 to the video server and starts CloseAPP, which waits
    /// for that report.
    /// </summary>
    public void CloseAndExitApp() {
        Debug.Log("CloseAndExitApp" + Time.time);
        isQuiting = true;
        exitScreen.SetActive(true);
        Debug.Log("CloseAndExitApp 1" + Time.time);
        quitNotice = StartCoroutine(SendVideoServerNotification(0));
        StartCoroutine(CloseAPP());
        Debug.Log("CloseAndExitApp 2" + Time.time);
    }

    Coroutine quitNotice;
    IEnumerator CloseAPP()
    {
        Debug.Log("CloseAPP 1 " + Time.time);
        // Yielding the stored coroutine suspends until the video-server notification has finished.
        yield return quitNotice;
        isAllConnectionCloded = true;
        // OnDestroy is called directly with the flag set, so the seat is released and the client
        // disconnected before Application.Quit.
        OnDestroy();
        myRoom = null;
        Application.Quit();
        Debug.Log("CloseAPP 4" + Time.time);
    }
    public static bool adminUser = false;
    /// <summary>
    /// Joins the Twitch channel named in the message through GameStateManager.
    /// </summary>
    void chatchannel(BaseEvent evt)
    {
        ISFSObject obj = (ISFSObject)evt.Params["data"];
        string twitchChannel = obj.GetUtfString("twitchchannelname");

        GameStateManager.instace.JoinTwitchChannel(twitchChannel);
    }
    /// <summary>
    /// Clears the cockpit flag in the room through SendCockpitState.
    /// </summary>
    void Endsession(BaseEvent evt)
    {
        Debug.Log("End session");
        SendCockpitState(false);
    }
    //function to handle public message received

    void OnPublicMessage(BaseEvent evt)
    {
        if (myRoom == null || sfs.MySelf == null) { return; }
        User sender = (User)evt.Params["sender"];
        string message = (string)evt.Params["message"];

        // UPING messages are dropped before any handler sees them.
        if (message == "UPING")
        {
            return;
        }

        // "multi" is not part of the else-if chain below, so it is handled in addition to any
        // later match, own messages included.
        if (message == "multi")
        {
            DroneCommandsMulti(evt);
        }

        if (message == "pt_vset" || message == "pt_hset")
        {
            Tilt(evt);
        }
        else if (message == "startscan")
        {
            sfsPublicMessages.OnStartScan(evt);
        }
        else if (message == "stopscan")
        {
            sfsPublicMessages.OnStopScan(evt);
        }
        else if (message == "shoot_photo")
        {
            sfsPublicMessages.OnShootPhoto(evt);
        }
        else if (message == "refPoint")
        {
            sfsPublicMessages.OnRefPointSet(evt);
        }
        else if (message == "refPointRemoved")
        {
            sfsPublicMessages.OnRefPointRemoved(evt);
        }
        else if (message == "dest_cancel")
        {
            sfsPublicMessages.OnAutoFlyCancel(evt);
        }
        else if (message == "gps_lla" || message == "gps_lla_hh")
        {
            ARMarkerManager.Instance.OnDynamicMarkerUpdate(evt);
        }

        // Past this point the local user's own messages are dropped, except in replay rooms where
        // recorded messages must still drive the client.
        if (sender.IsItMe && !DroneSettings.isReplayRoom)
        {
            return;
        }
        Network.NetworkManager.Instance.ProcessMessage(evt);
        // Public-message voice uses the same speaker lookup and placement as the extension
        // "$Unity.au" path and returns after decoding.
        if(message == "au"){
            ISFSObject outData = (SFSObject)evt.Params["data"];
            ByteArray audioData = outData.GetByteArray("da");
            int eventCode = outData.GetInt("co");
            int uId = outData.GetInt("uId");
            Vector3 muteSpeatPos = Vector3.zero;
            if (sfs.MySelf.Id == uId)
            {
                Debug.Log("au not required");
                return;
            }
            if (voipNetwork == null) return;
            if (!voiceUsers.Contains(uId))
            {
                
                User user = myRoom.GetUserById(uId);
                if (user == null) { return; }
                UserVariable val = user.GetVariable("us");
                if (val != null)
                {
                    ISFSObject sfso = val.GetSFSObjectValue();
                    bool isObserver = sfso.GetBool("ob");
                    string name = sfso.GetUtfString("name");
                    if (name == "admin" || isObserver)
                    {
                        muteSpeatPos = new Vector3(0f, 0f, -1f);
                    }
                    else if (sfso.GetBool("isLeft"))
                    {
                        muteSpeatPos = new Vector3(-1f, 0f, 0f);
                    }
                    else
                    {
                        muteSpeatPos = new Vector3(1f, 0f, 0f);
                    }
                }
                int codecB = 1;
                if (outData.ContainsKey("c")) {
                    codecB = outData.GetByte("c");
                }
                CodecSettings codecSettings = new CodecSettings((Codec)(byte)codecB, voipNetwork.CodecSettings.FrameSize, voipNetwork.CodecSettings.SampleRate);
                voipNetwork.ConnectPlayer(uId.ToString(), codecSettings, muteSpeatPos);
                voiceUsers.Add(uId);
            }
            voipNetwork.OnReceiveEvent(eventCode, audioData.Bytes, uId);
            return;
        }
        else if (message == "haptics")
        {
            ISFSObject dataObj = (SFSObject)evt.Params["data"];
            onHaptics(dataObj);
            DataCaptureManager.Instance.AddHapticData(dataObj.ToJson());
        }
        else if (message == "sghaptics")
        {
            ISFSObject dataObj = (SFSObject)evt.Params["data"];
            if (dataObj.ContainsKey("ffb"))
            {
                int[] ffbList = dataObj.GetIntArray("ffb");
                float ffbDuration = 1f;
                if (dataObj.ContainsKey("ffbDuration"))
                {
                    ffbDuration = Util.GetFloatValue(dataObj, "ffbDuration");
                }

                if (dataObj.GetBool("isLeftHand"))
                {
                    leftHandHaptics(ffbList, ffbDuration);
                }
                else
                {
                    rightHandHaptics(ffbList, ffbDuration);
                }
            }
            if (dataObj.ContainsKey("buzz"))
            {
                int[] buzzList = dataObj.GetIntArray("buzz");
                float buzzDuration = 1f;
                if (dataObj.ContainsKey("buzzDuration"))
                {
                    buzzDuration = Util.GetFloatValue(dataObj, "buzzDuration");
                }

                if (dataObj.GetBool("isLeftHand"))
                {
                    leftHandHapticsBuzz(buzzList, buzzDuration);
                }
                else
                {
                    rightHandHapticsBuzz(buzzList, buzzDuration);
                }
            }
        }

        // NetworkMessages and then the publicDic handler run for every message that gets this far,
        // before the name chain below.
        Network.NetworkMessages.Instance.ProcessMessage(evt);
        if (publicDic.ContainsKey(message)){
            publicDic[message](evt);
        }
        if (message == "lla_fr") {
            ISFSObject sfso = (SFSObject)evt.Params["data"];
            double lat = sfso.GetDouble("lat");
            double lon = sfso.GetDouble("lng");
            double alt = sfso.GetDouble("alt");
            double pan = sfso.GetDouble("pan");
        }
        // Follower rotation is only recorded through DataCaptureManager.
        if (message == "pt_cur_fr")
        {
            ISFSObject sfso = (SFSObject)evt.Params["data"];
            float verticalTilt = (float)sfso.GetDouble("t");
            float horizontalTilt = (float)sfso.GetDouble("p");
            float roll = (float)sfso.GetDouble("r");
            DataCaptureManager.Instance.AddRotation(verticalTilt, horizontalTilt, roll);
        }
        else if (message == "dronelanded" || message == "endmission")
        {
            Debug.Log("End mission");
            GameStateManager.instace.ChangeToMission();
            isTakeOff = false;
            isControlsEnabled = false;
            SoundManager.instance.StopMusic();

            if (DroneSettings.isReplayRoom)
            { ResetAll(); }
            //update info data
            DataCaptureManager.Instance.AddEvent(message);
        }
        else if (message == "changeMap")
        {
            ISFSObject dataObj = (SFSObject)evt.Params["data"];
            if (onChangeMap != null)
            {
                onChangeMap(dataObj);
            }
        }
        else if (message == "changeMapSize")
        {
            ISFSObject dataObj = (SFSObject)evt.Params["data"];
            if (onChangeMapSize != null)
            {
                onChangeMapSize(dataObj);
            }
        }
        else if (message == "audienceStart") {
            Debug.Log("audienceStart ");
            if (OnTourismAudineceStart != null)
            {
                OnTourismAudineceStart();
            }
        }
        else if (message == "tmap") {
            ISFSObject outData = (SFSObject)evt.Params["data"];
            if (mapTourismButtonClick != null)
            {
                mapTourismButtonClick(outData.GetInt("bId"));
            }
        }
        else if (message == "help")
        {
            // Help state from other users is passed on; the local user's own toggle is ignored.
            ISFSObject dataObj = (SFSObject)evt.Params["data"];
            if (sender.Id != sfs.MySelf.Id)
            {
                onHelpUpdate(dataObj.GetInt("active"));
            }
        }
        else if (message == "sound")
        {
            ISFSObject dataObj = (SFSObject)evt.Params["data"];

            onSoundLevel(dataObj.GetInt("level"));
        }
        else if (message == "placeClose") {
            ISFSObject outData = (SFSObject)evt.Params["data"];
            if (onPlaceDetailClose != null)
            {
                onPlaceDetailClose();
            }
        }
        else if (message == "LeaderState")
        {
            ISFSObject obj = (ISFSObject)evt.Params["data"];
            if (onLeaderBoardStatus != null)
            {
                onLeaderBoardStatus(obj);
            }
        }
        else if (message == "shieldsrestore") {
            if (RacingController.instance != null) {
                RacingController.instance.RestoreShields();
            }
        }
        else if (message == "warningzone")
        {
            if (GameStateManager.instace.gameState == DroneGameState.Cockpit)
            {
                WarningMessages.Instance?.AddMessage(DroneMessage.BoundaryWarning);
            }
        }
        else if (message == "outofbox")
        {
            if (GameStateManager.instace.gameState == DroneGameState.Cockpit)
            {
                WarningMessages.Instance?.AddMessage(DroneMessage.BoundaryCrossed);
            }
        }
        else if (message == "moveintobox")
        {
            if (GameStateManager.instace.gameState == DroneGameState.Cockpit)
            {
                WarningMessages.Instance?.AddMessage(DroneMessage.MoveintoBox);
            }
        }
        else if (message == "cmdstatus")
        {
            // Sets whether commands are enabled; inside the listener check, enabling recomputes
            // control from the room and disabling removes control from this user.
            Debug.Log(sender.Id + " public  " + message);
            ISFSObject sfsobject = (SFSObject)evt.Params["data"];
            int status = sfsobject.GetInt("s");
            isControlsEnabled = status == 1;
            if (onControlStatus != null)
            {
                onControlStatus(sfsobject);
                if (isControlsEnabled)
                {
                    UpdateUserControl();
                } else
                {
                    DroneSettings.canControl = false;
                    onControlChanged(DroneSettings.userControl);
                }
            }
        }
        else if (message == "takeoffstatus")
        {
            SFSObject dataObj = (SFSObject)evt.Params["data"];
            Debug.Log("takeoff status");

            // Takeoff succeeded only when s is non-zero and t is 1. Any other pair raises
            // onTakeOffFailed, and the negative t codes -1, -2 and -3 only select a log line.
            int status = dataObj.GetInt("s");
            int msgStatus = dataObj.GetInt("t");
            
            if (status != 0 && msgStatus == 1)
            {
                isTakeOff = true;
                if (onTakeOff != null)
                {
                    onTakeOff();
                }
                // The takeoff warning is shown only to non-crew users who are in the cockpit.
                if(!DroneSettings.isCrew && DroneSettings.isInCockpit)
                {
                    WarningMessages.Instance?.AddMessage(DroneMessage.Takeoff);
                }
                DataCaptureManager.Instance.AddEvent("Takeoff");
            }
            else
            {
                Debug.Log("takeoff not enabled ");
                if (onTakeOffFailed != null)
                {
                    onTakeOffFailed();
                }
            }
            if (msgStatus == -2)
            {
                Debug.Log("takeoff not enabled ");
            }
            else if (msgStatus == -1)
            {
                Debug.Log("out of initial distance ");
            }
            else if (msgStatus == -3)
            {
                Debug.Log("take off Error ");
            }
        }
        else if (message == "avatar")
        {

        }
        else if (message == "sendNext")
        {
            if (nextClick != null)
            {
                nextClick();
            }
        }
        else if (message == "DroneState") {
            if (updateDroneState != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                updateDroneState(dataObj);
            }
        }
        else if (message == "inputDisk")
        {
            if (inputDiskUpdate != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                inputDiskUpdate(dataObj);
            }

        }
        else if (message == "mouse")
        {
            if (onMouseUpdate != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                onMouseUpdate(dataObj);
            }
        }
        else if (message == "crosshair") {

            if (onCrosshairUpdate != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                onCrosshairUpdate(dataObj);
            }
        }
        else if (message == "crosshair2d")
        {

            if (onCrosshairUpdate2d != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                onCrosshairUpdate2d(dataObj);
            }
        }
        else if (message == "move")
        {
            if (moveSliderUpdate != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                moveSliderUpdate(dataObj);
            }

        }
        else if (message == "preset_change")
        {
            if (presetChange != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                presetChange(dataObj);
            }

        }
        else if (message == "SelectedWeapon")
        {

            if (updateSelectedWeapon != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                updateSelectedWeapon(dataObj);
            }
        }
        else if (message == "ARHealth")
        {

            if (updateARHealth != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                updateARHealth(dataObj);
            }
        }
        else if (message == "energyBall")
        {
            if (energyBallUpdate != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                energyBallUpdate(dataObj);
            }
        }
        else if (message == "shoot")
        {
            Debug.Log("shoot");
            if (updateShoot != null)
            {
                ISFSObject dataObj = (SFSObject)evt.Params["data"];
                updateShoot(dataObj);
            }
        }
        else if (message == "$Admin.clientStatus") {
            // micSwitch is fixed false here, so audioStatus is always reported as 0; videoStatus
            // is added only when a cockpit loader exists.
            bool micSwitch = false;
            ISFSObject outData = new SFSObject();
            outData.PutInt("clienttype", DroneSettings.isObserver ? 1 : 0);
            outData.PutInt("isleftseat", DroneSettings.isMainPilot ? 1 : 0);
            outData.PutInt("status", DroneSettings.isInCockpit ? 1 : 0);
            outData.PutInt("audioStatus", micSwitch ? 1 : 0);
            if(CockpitLoader.instance != null)
            {
                outData.PutInt("videoStatus", CockpitLoader.instance.isVideoLoaded ? 1 : 0);
            }
            outData.PutInt("passcode", DroneSettings.passcode);

            sfs.Send(new PublicMessageRequest("clientStatusResponse", outData));
        }
        else if(message == "audio"){
            ISFSObject outData = (SFSObject)evt.Params["data"];
            ByteArray audioData = outData.GetByteArray("da");
            int eventCode = outData.GetInt("code");
            voipNetwork.OnReceiveEvent(eventCode, audioData.Bytes,sender.Id);

        }
        else if(message == "rssi"){
            ISFSObject outData = (SFSObject)evt.Params["data"];
            int value = outData.GetInt("v");
            int roomId = DroneSettings.roomID;
            if (outData.ContainsKey("roomId"))
            {
                roomId = outData.GetInt("roomId");
            }
            wifiStrength(value, roomId);
            Debug.Log("rssi wifi " + value);

        }
        else if(message == "button"){
            ISFSObject outData = (ISFSObject)evt.Params["data"];
            int buttonID = outData.GetInt("id");
            int option = outData.GetInt("op");
            ButtonManager.instance.ReceiveButtonClick(buttonID, option);
        }
        else if (message == "fc")
        {
            if (DroneModelManager.instance != null)
            {
                DroneModelManager.instance.SetEndMessage();
            }
        }
        else if (message == "CMT")
        {
            ISFSObject outData = (SFSObject)evt.Params["data"];
            if (LiveCommentsManager.instance != null)
            {
                LiveCommentsManager.instance.PrintLiveMessage(outData.GetUtfString("from"), outData.GetUtfString("message"));
            }
        }
        else if (message == "RET")
        {
            ISFSObject outData = (SFSObject)evt.Params["data"];
            if (LiveCommentsManager.instance != null)
            {
                LiveCommentsManager.instance.PrintReaction(outData);
            }
        }
        else if (message == InputCotrol.land)
        {
            // Clears the takeoff flag and lets InputCotrol handle the landing.
            isTakeOff = false;
            InputCotrol.instance.OnLand();

        }
        else if (message == "aguc")
        {
            if (InputCotrol.instance != null)
            {
                InputCotrol.instance.enabled = true;
            }
            inControl = true;
        }
        else if (message == "atc")
        {
            if (InputCotrol.instance != null)
            {
                InputCotrol.instance.enabled = false;
            }
            inControl = false;
        }

    }
    public static event Action<User> OnUserExit = (User a) => { };
    public static event Action<User> OnUserEnter = (User a) => { };
    public static event Action<bool> OnAdminUpate = (bool a) => { };
    public static event Action<ISFSObject> onHaptics = (ISFSObject a) => { };
    public static event Action<int[], float> leftHandHaptics = (int[] a, float b) => { };
    public static event Action<int[], float> rightHandHaptics = (int[] a, float b) => { };
    public static event Action<int[], float> leftHandHapticsBuzz = (int[] a, float b) => { };
    public static event Action<int[], float> rightHandHapticsBuzz = (int[] a, float b) => { };
    // User Entered or Exited Room 
    void OnUserEnterRoom(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];
        
        OnUserEnter(user);

        if (!user.IsItMe)
        {
            UserVariable val = user.GetVariable("us");
            if (val != null)
            {
                ISFSObject sfso = val.GetSFSObjectValue();
                bool isObserver = sfso.GetBool("ob");
                Debug.Log(user.Id + " enter " + sfso.ToJson());
                Vector3 muteSpeatPos = Vector3.zero;
                string name = sfso.GetUtfString("name");
                if (name == "admin")
                {
                    adminUser = true;
                    OnAdminUpate(true);
                    return;
                }
                if (!isObserver)
                {
                    int avatarId = sfso.GetInt("avatarId");
                    int platformType = 0;
                    if (sfso.ContainsKey("pfType"))
                    {
                        platformType = sfso.GetInt("pfType");
                    }

                    if (sfso.GetBool("isLeft"))
                    {
                        DroneSettings.leftPilotName = sfso.GetUtfString("name");
                        DroneSettings.leftPilotAvatarId = avatarId;
                        DroneSettings.leftPilotId = sfso.GetInt("pilotId");
                        muteSpeatPos = new Vector3(-1f, 0f, 0f);
                        if (onLeftUserUpdate != null)
                        {
                            onLeftUserUpdate(user.Id, DroneSettings.leftPilotName, avatarId, platformType);
                        }
                    }
                    else
                    {
                        DroneSettings.rightpilotName = sfso.GetUtfString("name");
                        DroneSettings.rightPilotAvatarId = avatarId;
                        muteSpeatPos = new Vector3(1f, 0f, 0f);
                        if (onRightUserUpdate != null)
                        {
                            onRightUserUpdate(user.Id, DroneSettings.rightpilotName, avatarId, platformType);
                        }
                    }
                    if (onUpdateNames != null)
                    {
                        onUpdateNames();
                    }
                }
                // The newcomer's published codec settings are read from its profile here; the
                // voice peer itself is connected only when its first audio packet arrives.
                byte codecByte = sfso.GetByte("Codec");
                int frameSize = sfso.GetInt("FrameSize");
                int sampleRate = sfso.GetInt("SampleRate");
                CodecSettings codecSettings = new CodecSettings((Codec)codecByte, (uint)frameSize, sampleRate);
            }

        }
        if (DroneSettings.isMainPilot)
        {
            sfsPublicMessages.sendAllMakers();
            XRScreenManager.Instance.SendScreenData();
        }
        Debug.Log(String.Format("User {0} entered the room", user.Name));
    }
    /// <summary>
    /// Clears the seat of a pilot who leaves and removes their avatar. A leaving admin only clears
    /// the admin flag. When the local user is the one leaving, the room reference is dropped. Any
    /// voice peer is disconnected in every case except the admin return.
    /// </summary>
    void OnUserExitRoom(BaseEvent evt)
    {
        if (sfs == null) { return; }
        User user = (User)evt.Params["user"];
        OnUserExit(user);
        Debug.Log(user.Id + "User " + user.Name + " left the room");
        // Compares object references, so this relies on the event passing the same User object as
        // sfs.MySelf for the local user.
        if (user != sfs.MySelf)
        {
            AvatarManager.Instance.RemoveRemoteUser(user.Id);

            UserVariable val = user.GetVariable("us");
            if (val != null)
            {
                ISFSObject sfso = val.GetSFSObjectValue();
                bool isObserver = sfso.GetBool("ob");
                string name = sfso.GetUtfString("name");
                if (name == "admin")
                {
                    OnAdminUpate(false);
                    return;
                }
                Vector3 muteSpeatPos = Vector3.zero;
                if (!isObserver)
                {
                    int platformType = 0;
                    if (sfso.ContainsKey("pfType"))
                    {
                        platformType = sfso.GetInt("pfType");
                    }

                    if (sfso.GetBool("isLeft"))
                    {
                        // A left-seat pilot leaving also removes all AR markers, which OnRoomJoin
                        // and OnUserEnterRoom resend from the main pilot.
                        DroneSettings.leftPilotName = "";
                        if (onLeftUserUpdate != null)
                        {
                            onLeftUserUpdate(user.Id, "", 0, platformType);
                        }
                        ARMarkerManager.Instance.RemoveAllmarkers();
                    }
                    else
                    {
                        DroneSettings.rightpilotName = "";
                        if (onRightUserUpdate != null)
                        {
                            onRightUserUpdate(user.Id, "", 0, platformType);
                        }
                    }

                }
            }
        }
        else
        {
            myRoom = null;
        }
        if (voiceUsers.Contains(user.Id)) {
            voipNetwork.DissconectPlayer(user.Id.ToString());
            voiceUsers.Remove(user.Id);
        }
    }
    /// <summary>
    /// Reports a ring pass both to the server extension and as a public "ring_pass" message to
    /// other clients. The time is truncated, so 12.7 is sent as 12.
    /// </summary>
    public void sendRingPassTime(float time, int sequence)
    {
        if (myRoom == null || sfs.MySelf == null) { return; }
        ISFSObject outData = new SFSObject();
        outData.PutInt("rId", DroneSettings.roomID);
        outData.PutInt("rNum", sequence);
        outData.PutInt("tm", (int)time);

        this.SendExtentionResponce("$Unity.ring_pass_time", outData);
        sfs.Send(new PublicMessageRequest("ring_pass", outData));
    }
    /// <summary>
    /// Sends an encoded voice frame as the public message "au" with this user's id and codec byte.
    /// Frames are dropped until a room is joined and a full second has passed in it.
    /// </summary>
    public void SendAudioData(int eventCode, byte[] sendBuffer, bool isReliable)
    {
        if (myRoom == null || sfs.MySelf == null) { return; }
        if (roomJoinTime < 1f) { return; }
        ISFSObject outData = new SFSObject();
        ByteArray audioData = new ByteArray(sendBuffer);
        outData.PutByteArray("da", audioData);
        outData.PutInt("co", eventCode);
        outData.PutInt("uId", sfs.MySelf.Id);
        outData.PutInt("ut", 1);
        outData.PutByte("c", (byte)voipNetwork.CodecSettings.Codec);
        SendPublicMessage("au", outData);
    }
    /// <summary>
    /// Sends a voice frame to a single user as the private message "audiop", which OnPrivateMessage
    /// passes to the voice network; it needs a live client but does not check for a room.
    /// </summary>
    public void SendAudioPrivate(int userId, int eventCode, byte[] sendBuffer, bool isReliable)
    {
        ISFSObject outData = new SFSObject();
        ByteArray audioData = new ByteArray(sendBuffer);
        outData.PutByteArray("da", audioData);
        outData.PutInt("code", eventCode);
        outData.PutInt("sfsUserId", sfs.MySelf.Id);
        sfs.Send(new PrivateMessageRequest("audiop", userId, outData));
    }
    #endregion smarfox Extension

    #region Utility

    /// <summary>
    /// Reads a number from an array entry whatever its stored type: float first, then double, then
    /// int, catching the cast exception of each failed attempt.
    /// </summary>
    public static float getFloatValue(ISFSArray array, int index) {
        try
        {
            return array.GetFloat(index);
        }
        catch (System.InvalidCastException)
        {
            try
            {
                return (float)array.GetDouble(index);
            }
            catch (System.InvalidCastException)
            {
                return array.GetInt(index);
            }
        }
    }

    /// <summary>
    /// Same float, double and int fallback as the array version, applied to a keyed field of an
    /// object.
    /// </summary>
    public static float getFloatValue(ISFSObject sfso, string key)
    {
        try
        {
            return sfso.GetFloat(key);
        }
        catch (System.InvalidCastException)
        {
            try
            {
                return (float)sfso.GetDouble(key);
            }
            catch (System.InvalidCastException)
            {
                return sfso.GetInt(key);
            }
        }
    }
    #endregion utility
    /// <summary>
    /// Lets other components inject a position into the map event, with the vector's x, y and z
    /// used as longitude, latitude and altitude.
    /// </summary>
    public void DispatchPositon(Vector3 pos, int roomId)
    {
        if (updateMapPosition != null)
        {
            updateMapPosition(pos.x,pos.y, pos.z,roomId);
        }
    }
    public void DispatchRotation(Vector3 rotation)
    {
        if (screenAngle != null)
        {
            screenAngle(rotation.x,rotation.y,rotation.z,DroneSettings.roomID);
        }
    }
    /// <summary>
    /// Follower variant that raises updateMapPositionFollower, and leaves the main map position
    /// untouched.
    /// </summary>
    public void DispatchPositonFR(Vector3 pos, int roomId)
    {
        if (updateMapPositionFollower != null)
        {
            updateMapPositionFollower(pos.x, pos.y, pos.z, roomId);
        }
    }
    public void DispatchRotationFR(Vector3 rotation)
    {
        if (screenAngleFollower != null)
        {
            screenAngleFollower(rotation.x, rotation.y, rotation.z, DroneSettings.roomID);
        }
    }

    public static System.Action<ISFSObject> HandleUIStateUpdate = (ISFSObject a) => { };
}
