/*
 * Holds the client's session, user, video and server settings as mutable static fields, read and
 * written across the program with no instance or locking. Components read the flags directly:
 * DisableForObserver checks isObserver and isInCockpit each frame, EffectManager reads freeFlight
 * and is2d, and DisableOnGameMode reads freeFlight once in Awake. IsFly, IsDrive and
 * IsSimulatorMode compare droneType with the three constants. GetUrl builds server API addresses
 * from baseUrl, the urls path table, caller arguments and the session key. For room-scoped paths
 * it also adds the current server id.
 */
using UnityEngine;
using System.Collections.Generic;


public class DroneSettings {
    /// <summary>
    /// These are the values for droneType. droneType starts at 0, which matches none of them, so
    /// IsFly, IsDrive and IsSimulatorMode all return false until it is assigned.
    /// </summary>
    public const int DRONE_FLY = 1;
    public const int DRONE_DRIVE = 2;
    public const int DRONE_SIMULATOR = 3;
    public static bool shouldKillProcess=true;
    public static bool isSessionActive=false;
    public static JSONObject settingsData;
    public static MapData mapData;
    public static Texture mapTexture;
    public static int activeMarkerMissionId=-1;
    public static string passcodeStr;
    public static int passcode;
    public static string passwordStr;
    public static int roomID;
    public static string roomName;
    public static Color leftColor = new Color(143f, 239f, 242f, 255f);
    public static Color rightColor = new Color(0f, 150f, 0f);
    public static int platformType=0;
    public static SeatPlace seatPlace;
    /// <summary>
    /// These are the full stream frame size and the part size. 1920x1080 and 1280x720 are both
    /// 16:9, and the part is two-thirds of the full width and height.
    /// </summary>
    public static int videoWidth = 1920;
    public static int videoHeight = 1080;
    public static int videoPartWidth = 1280;
    public static int videoPartHeight= 720;
    //RTMP stream meta data server/app information
    public static string webrtcStreamId;
    public static string stereo_stream_url;
    public static string stereo_stream_small_url;
    public static string follower_pc_rtmp_url;
    public static string roomJoinAccessKey = "";
    public static JSONObject streams;
    public static string teamName;
    public static int droneType;
    public static bool isSector;
    public static bool voiceCommands=true;
    public static string twichChannel;
    public static bool debug=true;
    public static bool engineSound=true;
    public static bool twoseat=true;
    public static bool twoseatForServer=true;
    public static bool isMainPilot=false;
    public static bool basicMode=false;
    public static bool isReplayRoom=false;
    public static int replayFlightId=0;
    public static bool isGimbal=false;
    /// <summary>
    /// Once this is true, every DisableForObserver that sees it in Update switches itself off and
    /// stops checking isObserver.
    /// </summary>
    public static bool isInCockpit=false;
    public static bool canControl;
    public static int userControl;
    public static int videoStremParts = 1;
    public static int localUserVideoPart = 0;
    public static int remoteUserVideoPart = 0;
    public static int publicObserverCount = 0;
    public static bool isSimulatorEnabled = false;
    //user system specific
    public static UserType userType;
    public static bool isGunner=false;
    public static bool isCrew = false;
    /// <summary>
    /// While this is true, each active DisableForObserver deactivates its GameObject on its next
    /// Update.
    /// </summary>
    public static bool isObserver=false;
    public static bool canSpeak=true;
    public static string version = "1.0";
    public static bool isMetricUnits=false;
    //scene object specific
    public static int pilotId=0;
    public static string pilotName="";
    public static string leftPilotName="";
    public static string rightpilotName="";
    public static int leftSeatPilotId;
    public static int rightSeatPilotId;
    public static int leftPilotId;
    public static int leftPilotAvatarId;
    public static int rightPilotAvatarId;
    public static float joystickThresoldFacter=0.2f;
    public static int joystickThresold=2;
    public static bool pointerActive = false;
    public static bool DisableVideoCheck = true;
    /// <summary>
    /// The zoomed fields of view are 0.7 of the normal ones on both axes: 75 x 0.7 = 52.5 and 42 x
    /// 0.7 = 29.4.
    /// </summary>
    public static float hFOV = 75f;
    public static float vFOV = 42f;
    public static float hFOVZoom = 52.5f;
    public static float vFOVZoom = 29.4f;
    public static float groundCamera_hFOV = 75f;
    public static float groundCamera_vFOV = 42f;
    //recorded video stream
    public static bool isRecordedVideoStream = false;
    public static string recordedVideoStreamType;
    public static VideoMode videoMode;
    //server configuration.
    public static JSONObject serverData=null;
    public static string ip="";
    public static float latitude=0f;
    public static float longitude=0f;

    public static int accountType = 0;
    public static int device_type = 0;
    public static DroneSeat drone2Seat1;
    public static DroneSeat drone2Seat2;
    public static int cockpitModelId = 0;
    public static int AvatarId = 0;
    public static float videoLag = 1;
    public static int arAltitude= 150;
    public static int stream_delay = 5;
    public static float auto_repair_shields_seconds = 1;
    public static float attack_cooldown_time = 1;
    public static float FPZoomLevel = 0.5f;
    public static float objectScaleMultiplider = 1f;
    public static MisiionData missionData;
    public static JSONObject modeData;
    public static float audienceCountDown=30f;
    public static bool arPercent=false;
    public static float magnetic_declination=0;
    public static float magnetic_declination_follower=0;
    public static float ar_visible_altitude=30;
    /// <summary>
    /// EffectManager reads this in both Start and OnDestroy, and DisableOnGameMode reads it in
    /// Awake. A value set later is not seen by objects already past those calls.
    /// </summary>
    public static bool freeFlight;
    public static float droneAltitude;
    public static int groundLevel=-2;
    public static int nextRingId=1;
    public static bool isRightHandControl = true;
    public static int videoQuality = 1;
    public static bool micEnabled;
    public static bool isShareLocation;
    public static bool isPushToTalk=false;
    public static bool isObserver3d;
    /// <summary>
    /// Selects the narrower random placement range for name tags in
    /// EffectManager.CreateEmojiObject.
    /// </summary>
    public static bool is2d;
    public static bool customWindowAvatars =true;
    public static int session_id = 0;
    /// <summary>
    /// GetUrl appends this straight after the caller's arguments, with no separator inserted.
    /// </summary>
    public static string session_api_key = "";
    public static bool useSessionKey = true;
    public static string sendbird_user_id = "YOUR_SENDBIRD_USER_ID";
    public static string sendbird_channel = "YOUR_SENDBIRD_CHANNEL";

    public static string videoServer="";
    //----- Url Path -----
    public static Dictionary<string, string> urlsServerId = new Dictionary<string, string>()
    {
         ["Map"] = "admin/apisessions.php?action=getmaps&sfsRoomId=",
         ["FlightPath"] = "admin/apisessions.php?action=getFlightPositionRecords&sfsRoomId=",
         ["ActiveMissions"] = "admin/apisessions.php?action=getSectorActiveMissionList&sfsRoomId=",
         ["ScanMissions"] = "admin/apisessions.php?action=getScanMissionList&sfsRoomId=",
         ["WeatherReport"] = "admin/apisessions.php?action=getWeather&sfsRoomId=",
         ["VideoStreams"] = "admin/apisessions.php?action=getRTMPURLS&sfsRoomId="
    };

    /// <summary>
    /// These are relative paths keyed by case-sensitive names. Paths ending in '=' or '&amp;'
    /// expect GetUrl's args to supply the value or further query pairs.
    /// </summary>
    public static Dictionary<string, string> urls = new Dictionary<string, string>()
    {
         ["ChatOff"] = "admin/apisessions.php?action=turnOffChat",

         ["Appointment"] = "admin/apisessions.php?action=logincodepwd&code=",

         ["CheckSession"] = "admin/apisessions.php?action=checkIsSessionStarted&session_id=",

         ["Passcode"] = "admin/apisessions.php?action=checkpasscodewithpassword&code=",

         ["VersionCheck"] = "admin/apisessions.php?action=clientversion&clientType=",

         ["Joincrew"] = "admin/apisessions.php?action=join_crew",

         ["StartSimulator"] = "admin/apisessions.php?action=start_simulator",

         ["SimulatorCode"] = "admin/apisessions.php?action=simulator_code&missionId=",

         ["SimulatorCopilotCode"] = "admin/apisessions.php?action=get_right_simulator_code&leftCodeRId=",

         ["LastRace"] = "admin/apisessions.php?action=getleftpilotslastrace&code=",

         ["Map"] = "admin/apisessions.php?action=getmaps&sfsRoomId=",

         ["FlightPath"] = "admin/apisessions.php?action=getFlightPositionRecords&sfsRoomId=",

         ["WeaponSettings"] = "admin/apisessions.php?action=weaponslevelsettings",

         ["Presets"] = "admin/apisessions.php?action=getpilotpresets&code=",

         ["PresetsDefaults"] = "admin/apisessions.php?action=getdefaultpresets",

         ["LeaderboardPilot"] = "admin/apisessions.php?action=getleftpilotsracehistory&code=",

         ["Leaderboard"] = "admin/apisessions.php?action=getleftpilotsraceleaderboard&missionId=",

         ["PresetSave"] = "admin/apisessions.php?action=clientupdateallpilotpresets",

         ["Calibration"] = "admin/apisessions.php?action=updateComposeVideoLag&compose=",

         ["MissionMarkers"] = "admin/apisessions_tour.php?action=getMissionMarker&mission_id=",

         ["MarkersLoad"] = "admin/apisessions.php?action=getPilotIdMarkerLocations&pilotId=",

         ["LocationAddress"] = "admin/apisessions.php?action=getLatLngAddress&",

         ["ActiveMissions"] = "admin/apisessions.php?action=getSectorActiveMissionList&sfsRoomId=",

         ["ScheduleLoader"] = "admin/apisessions.php?action=getPublicFlightsSchedule",

         ["ScanMissions"] = "admin/apisessions.php?action=getScanMissionList&sfsRoomId=",

         ["Replaycode"] = "admin/apisessions.php?action=watchReplay",

         ["ReplayStart"] = "admin/apisessions.php?action=replayVideoStart&flightId=",

         ["WeatherReport"] = "admin/apisessions.php?action=getWeather&sfsRoomId=",

         ["ImageCategory"] = "admin/apisessions.php?action=getPilotCategories&pilotId=",

         ["ImageCatUpload"] = "admin/apisessions.php?action=setCategoryForImage&pilotId=",

         ["VideoStreams"] = "admin/apisessions.php?action=getRTMPURLS&sfsRoomId=",

         ["AutoFlight"] = "admin/apisessions.php?action=getScanMissionGroupAndStepsInfo&scan_mission_id=",

         ["ConnectionCount"] = "admin/apisessions.php?action=updateServerConnectionCount&ip=",
    };

    /// <summary>
    /// This prefix starts every GetUrl result. The paths in urls have no leading slash, so it must
    /// end with one.
    /// </summary>
    public static string baseUrl = "https://admin.dronesvc.example/";

    //----- Orignial Path -----
    public static string host = "game.dronesvc.example";

    public static int TcpPort = 9933;
    public static int WSPort = 8888;
    public static int udpPort = 9936;
    /// <summary>
    /// These are complete fixed addresses that do not go through GetUrl, so they get neither the
    /// session key nor a server id.
    /// </summary>
    public static string urlLastRace = "https://admin.dronesvc.example/admin/api.php?action=getleftpilotslastrace&code=";
    public static string urlversionCheck = "https://admin.dronesvc.example/admin/api.php?action=clientversion&clientType=";
    public static string urlPasscode = "https://admin.dronesvc.example/admin/api.php?action=checkpasscode&code=";
    public static string urlLocationServer = "https://admin.dronesvc.example/admin/apisessions.php?action=getServersLocation";

    /// <summary>
    /// This is the only const URL; the other addresses here are static and can be reassigned at
    /// runtime.
    /// </summary>
    public const string urlPastSessions = "https://admin.dronesvc.example/admin/apisessions.php?action=getPastSessions";
    public static string urlAutoServer = "http://global.dronesvcvideo.example/getipaddress.php?key=YOUR_AUTO_SERVER_KEY";

    public static bool IsFly() {
        return droneType == DRONE_FLY;
    }

    public static bool IsDrive() {
        return droneType == DRONE_DRIVE;
    }

    public static bool IsSimulatorMode()
    {
        return droneType == DRONE_SIMULATOR;
    }

    /// <summary>
    /// Example: GetUrl("Map", "12") joins baseUrl, the Map path ending in sfsRoomId=, then 12, then
    /// session_api_key. Map is also a key of urlsServerId, so when serverData is set the result
    /// ends with &amp;data_server_id= and serverData's id number. A key such as ChatOff, absent
    /// from urlsServerId, never gets the server id.
    /// </summary>
    public static string GetUrl(string key,string args="")
    {
        if (!urls.ContainsKey(key))
        {
            Debug.LogError("url key not defined "+key);
        }
        string url = baseUrl + urls[key]+args+session_api_key;
        // urlsServerId is used here only for its keys. The path text always comes from urls, which
        // also holds every urlsServerId key.
        if(urlsServerId.ContainsKey(key) && serverData!=null)
        {
            url+="&data_server_id="+serverData["id"].n;
        }
        return url;
    }  

}
