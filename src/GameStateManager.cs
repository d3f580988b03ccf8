/*
 * Drives a persistent Unity manager that moves the game between screens (code entry, waiting
 * screen, mission or briefing room, cockpit, control room) and fetches the map and mission data
 * those screens need. UI calls go through ChangeGameState, which records nextState, sets sound,
 * starts LoadMap if the map is not loaded yet and arms the loading state machine. Update then
 * walks Intro, SceneLoading, Waiting, SceneSetting and Outro, calling ChangeState every frame in
 * SceneLoading until it actually loads a scene. Mission room and cockpit wait on the static
 * isMapLoaded flag and ConfigLoader.isConfigLoaded. LoadMap builds a MapData from the server's
 * corner coordinates, stores it and the mission in DroneSettings, then fetches mission objects and
 * two map textures before marking the map loaded. Voice levels and chat channels are also routed
 * through here, mostly keyed on DroneSettings flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TwitchChat;


using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit.Samples.StarterAssets;



/*! \brief	Manages game flow and loads map, image and mission data


 */
public class GameStateManager : MonoBehaviour
{
    /// <summary>
    /// Static handle to the manager, assigned in Awake, so it points at whichever instance awoke
    /// last.
    /// </summary>
    public static GameStateManager instace;
    /// <summary>
    /// Restored onto Camera.main in SceneSetting, replacing the single-layer mask that
    /// ChangeGameState applies for the duration of the loading fade.
    /// </summary>
    public LayerMask mainCameraLayerMask;
    public DroneManager droneManager;
    // Game Mode attributes
    public const string MissionMode = "0";
    public const string FreeFlightMode = "1";
    public const string CollectionMode = "2";
    public const string TourismMode = "3";
    /// <summary>
    /// The codes are not consecutive and are only tested for equality through the Is*Mode
    /// properties below; CollectionMode has no such property here.
    /// </summary>
    public const string DiscoveryMode = "6";
    public const string RobotMode = "9";
    /// <summary>
    /// Modes are compared as strings. The default is FreeFlightMode.
    /// </summary>
    public static string gameMode = FreeFlightMode;
    public static bool IsRvr = false;

    /// <summary>
    /// 3D and 2D chat panels; ChangeState moves, scales and restyles them on entering the cockpit
    /// or the mission room, swapping between the two background sprites below.
    /// </summary>
    public Transform twitchTrans;
    public RectTransform twitchTrans2d;
    public Sprite twitchMissionBG;
    public Sprite twitchCockpitBG;
    public GameObject twitchChatTitle;
    /// <summary>
    /// gameState is the state whose scene has been (or is being) loaded and is written only by
    /// ChangeState; nextState is the requested target written only by ChangeGameState, so the two
    /// differ from a request until SceneLoading begins.
    /// </summary>
    public DroneGameState gameState;
    public DroneGameState nextState;
    /// <summary>
    /// Overwritten in Awake with the 2D loading group; alpha 1 hides the scene during a transition
    /// and the end of Outro sets it back to 0.
    /// </summary>
    public CanvasGroup loadingGroup;
    public GameObject mouseIcons;
    public GameObject virtualObject;
    public GameObject droneSound;
    public CockpitLoader cockpitLoader;
    public ClientARObjectManager arObjectManager;
    public Renderer laserBeamRender;
    public Text loadingText;
    public GameObject followerDrone;
    public GameObject virtualCamera;
    public Texture2D logoTexture;
    public Transform mainDrone;
    
    /// <summary>
    /// Set by MissionEnd and cleared when the cockpit scene loads and again when the cockpit Outro
    /// finishes.
    /// </summary>
    public bool isMissionCompleted;
    [SerializeField] private GameObject debug;
    // Global events 
    public static event System.Action onMissionEnd = () => { };

    public static string logoStr;
    /// <summary>
    /// Declared order differs from run order, which is Intro, SceneLoading, Waiting, SceneSetting,
    /// Outro, then back to None.
    /// </summary>
    enum LoadingState
    {
        None,
        Intro,
        SceneLoading,
        SceneSetting,
        Outro,
        Waiting
    }
    private LoadingState loadingState;
    /// <summary>
    /// Shared timer: counts up during Intro and down during Waiting and Outro, and each state that
    /// hands over reseeds it.
    /// </summary>
    private float stateTime;

    public Dictionary<string, string> messagesTypes = new Dictionary<string, string>();
    /// <summary>
    /// Replaced with a fresh instance whenever ChangeToMission starts a transition.
    /// </summary>
    public DroneMissionState droneMissionState = new DroneMissionState();
    /// <summary>
    /// Both start with empty handlers so they can be raised unguarded; MapDataLoaded is raised only
    /// by ReloadMapData, not by the first LoadMap, and MapImageLoaded fires when a satellite
    /// texture arrives.
    /// </summary>
    public static event System.Action MapDataLoaded = () => { };
    public static event System.Action MapImageLoaded = () => { };
    
    /// <summary>
    /// Static, so once LoadMap sets it the map stays loaded across every scene change and later
    /// transitions skip LoadMap.
    /// </summary>
    public static bool isMapLoaded;
    /// <summary>
    /// Cleared by every ChangeGameState; ChangeState's cockpit branch sets it so AR and cockpit
    /// objects are loaded once per transition even though ChangeState is called each frame while
    /// the video is pending.
    /// </summary>
    public bool ARObjectsLoaded = false;

    /// <summary>
    /// One chat client per presentation; every chat method picks between them with
    /// DroneSettings.is2d.
    /// </summary>
    [SerializeField] private TwitchChatManager twitchChatClient;
    [SerializeField] private TwitchChatManager twitchChatClient2d;
    [SerializeField] private GameObject twitchTextObject;
    [SerializeField] private GameObject twitchTextObject2d;

    public static bool IsFreeFlightMode
    {
        get { return gameMode == FreeFlightMode; }
    }
    public static bool IsDiscoveryMode
    {
        get { return gameMode == DiscoveryMode; }
    }

    /// <summary>
    /// Race mode is the MissionMode code "0"; sound handling in ChangeGameState and LoadMap keys
    /// off this.
    /// </summary>
    public static bool IsRaceMode
    {
        get { return gameMode == MissionMode; }
    }
    public static bool IsTourMode
    {
        get { return gameMode == TourismMode; }
    }
    public static bool IsRobotMode
    {
        get { return gameMode == RobotMode; }
    }
    /// <summary>
    /// Level callbacks fanned out by the three Update*Voice methods below; they start null, which
    /// is why those methods check before invoking.
    /// </summary>
    public delegate void VoiceUpdate(float val);
    public event VoiceUpdate remoteVoiceUpdateLeft;
    public event VoiceUpdate remoteVoiceUpdateRight;
    public event VoiceUpdate localVoiceUpdate;

    /// <summary>
    /// DontDestroyOnLoad keeps this manager alive across the SceneManager.LoadScene calls it makes
    /// itself; it starts in 2D, shows the 2D loading group and hides the 3D one.
    /// </summary>
    void Awake()
    {
        instace = this;
        DontDestroyOnLoad(this);
        DroneSettings.is2d = true;
        loadingGroup = LoadingFade.Instance.loadingGroup2d;
        LoadingFade.Instance.loadingGroup2d.gameObject.SetActive(true);
        LoadingFade.Instance.loadingGroup3d.gameObject.SetActive(false);

        mouseIcons.SetActive(true);
        // Haptics are enabled one second after start through a coroutine rather than immediately.
        StartCoroutine(AllowHaptics());

    }

    IEnumerator AllowHaptics()
    {
        yield return new WaitForSeconds(1);
        HapticManager.AllowHapticswithMic();
    }
    /// <summary>
    /// True when the Input System reports a current gamepad; SelectTheButton only moves UI
    /// selection in that case.
    /// </summary>
    public static bool IsGamePadActive
    {
        get
        {
            return Gamepad.current != null;
        }
    }
    /*! \brief	void UpdateLocalVoice(float val):
				sets the amount of auidio voice locally
				\see PlayerVoice
	*/
    public void UpdateLocalVoice(float val)
    {
        // Events without an initialiser are null until someone subscribes, so invoking unguarded
        // would throw.
        if (localVoiceUpdate != null)
        {
            localVoiceUpdate(val);
        }
    }
    /*! \brief	void UpdateRemoteVoiceLeft(float val):
			sets the amount of auidio voice remotely
			\see RemoteVoice
	*/
    public void UpdateRemoteVoiceLeft(float val)
    {
        if (remoteVoiceUpdateLeft != null)
        {
            remoteVoiceUpdateLeft(val);
        }
    }
    /// <summary>
    /// Right-channel counterpart of UpdateRemoteVoiceLeft, with the same null guard.
    /// </summary>
    public void UpdateRemoteVoiceRight(float val)
    {
        if (remoteVoiceUpdateRight != null)
        {
            remoteVoiceUpdateRight(val);
        }
    }

    /*! \brief	void MissionEnd():
				call when mission is completed
	*/
    public void MissionEnd()
    {
        isMissionCompleted = true;
        // Only the main pilot or a replay room reports leaving the cockpit to the server; every
        // caller still raises onMissionEnd afterwards.
        if (DroneSettings.isMainPilot || DroneSettings.isReplayRoom)
        {
            SmartfoxManager.instance.SendCockpitState(false);
        }
        onMissionEnd();
    }

    // Update is called once per frame
    void Update()
    {
        // PUSH TO TALK
        if (DroneSettings.isPushToTalk)
        {
            // Holding left control enables the mic; the push-to-talk message is sent once per
            // press on key down, while release only disables the mic locally.
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                DroneSettings.micEnabled = true;
                UIMic.UpdateMicIcon();
                SmartfoxManager.instance.SendPushToTalk();
                Debug.Log("push to talk checking mic enabled");
            }
            if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                DroneSettings.micEnabled = false;
                UIMic.UpdateMicIcon();
            }
        }
        //// LOADING 
        if (loadingState != LoadingState.None)
        {
            // Dot animation ticks after each half second and cycles loadingCount 1, 2, 3, 0; e.g.
            // 1.2 s into a fresh load two ticks have passed, giving "Loading ..". The counter is
            // never reset between loads, so a new load continues the cycle.
            loadingUpdate += Time.deltaTime;
            if (loadingUpdate > 0.5f)
            {
                loadingUpdate = 0;
                loadingCount++;
                if (loadingCount > 3)
                {
                    loadingCount = 0;
                }
                switch (loadingCount)
                {
                    case 0:
                        {
                            LoadingFade.Instance.loading2dText.text = "Loading ";
                            break;
                        }
                    case 1:
                        {
                            LoadingFade.Instance.loading2dText.text = "Loading .";
                            break;
                        }
                    case 2:
                        {
                            LoadingFade.Instance.loading2dText.text = "Loading ..";
                            break;
                        }
                    case 3:
                        {
                            LoadingFade.Instance.loading2dText.text = "Loading ...";
                            break;
                        }
                }

            }
        }
        switch (loadingState)
        {
            case LoadingState.Intro:
                {
                    // Intro gives the opaque fade about one second before the first scene-load
                    // attempt.
                    stateTime += Time.deltaTime;
                    if (stateTime > 1f)
                    {
                        loadingState = LoadingState.SceneLoading;
                    }
                    break;
                }
            case LoadingState.SceneLoading:
                {
                    // ChangeState returns false while the target is not ready, so this branch
                    // retries every frame; once a scene is loaded the mission room waits 5 s and
                    // every other state 1 s before SceneSetting.
                    if (ChangeState())
                    {
                        if (gameState == DroneGameState.MissionRoom)
                        {
                            loadingState = LoadingState.Waiting;
                            stateTime = 5f;
                        }
                        else
                        {
                            stateTime = 1f;
                            loadingState = LoadingState.Waiting;
                        }
                    }
                    break;
                }
            case LoadingState.SceneSetting:
                {
                    // SceneSetting lasts a single frame: it unloads unused assets, keeps the fade
                    // opaque, restores the camera mask, places the camera for the new state and
                    // arms a one-second Outro.
                    Resources.UnloadUnusedAssets();
                    loadingGroup.alpha = 1;
                    stateTime = 1;
                    loadingState = LoadingState.Outro;
                    
                    var mainCamera = CameraController.Instance.transform;
                    Camera.main.cullingMask = mainCameraLayerMask;
                    {
                        // Control room puts the camera rig at the origin and Camera.main 200 units
                        // above it, pitched 90 degrees about X so it looks straight down.
                        if (gameState == DroneGameState.ControlRoom)
                        {
                            mainCamera.localPosition = Vector3.zero;
                            mainCamera.rotation = Quaternion.identity;
                            Camera.main.transform.localPosition = new Vector3(0, 200, 0);
                            Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);
                            Debug.Log("camera set");
                        }
                        else
                        if (gameState == DroneGameState.CodeEntry)
                        {
                            CameraController.Instance.PlaceInCodeEntrySeat();
                        }
                        else if (gameState == DroneGameState.WaitingScreen)
                        {
                            CameraController.Instance.PlaceInBackSeat();
                        }
                        else
                        {
                            // Gunners have the rig recentred before seat placement; a seat value
                            // other than the three listed leaves the camera where it is.
                            if (DroneSettings.isGunner)
                            {
                                mainCamera.localPosition = Vector3.zero;
                            }
                            switch (DroneSettings.seatPlace)
                            {
                                case SeatPlace.LEFT:
                                    {
                                        CameraController.Instance.PlaceInLeftSeat();
                                        break;
                                    }
                                case SeatPlace.RIGHT:
                                    {
                                        CameraController.Instance.PlaceInRightSeat();
                                        break;
                                    }
                                case SeatPlace.BACK:
                                    {
                                        CameraController.Instance.PlaceInBackSeat();
                                        break;
                                    }
                            }
                        }


                    }
                    break;
                }
            case LoadingState.Waiting:
                {
                    // Counts down from the 5 s or 1 s seeded in SceneLoading.
                    stateTime -= Time.deltaTime;
                    if (stateTime < 0)
                    {
                        loadingState = LoadingState.SceneSetting;
                        stateTime = 1;
                    }
                    break;
                }
            case LoadingState.Outro:
                {
                    stateTime -= Time.deltaTime;
                    // After one second of Outro the fade is hidden and remote avatars, hidden
                    // since ChangeGameState, are shown again.
                    if (stateTime <= 0)
                    {
                        loadingState = LoadingState.None;
                        loadingGroup.alpha = 0f;
                        Debug.Log("enable avatars");
                        AvatarManager.Instance.SetRemoteAvatarActive(true);
                        // In the cockpit stick input and drone sound come back on; a non-observer
                        // in any seat other than LEFT, including BACK, gets the "RIGHT" avatar
                        // seat.
                        if (gameState == DroneGameState.Cockpit)
                        {
                            RalveLixInputManager.leftStickMovementEnable = true;
                            droneSound.SetActive(true);
                            isMissionCompleted = false;
                            // avatar loading in cockpit
                            if (!DroneSettings.isObserver)
                            {
                                if (DroneSettings.seatPlace == SeatPlace.LEFT)
                                {
                                    AvatarManager.Instance.avatarSeat = "LEFT";
                                }
                                else
                                {
                                    AvatarManager.Instance.avatarSeat = "RIGHT";
                                }
                                AvatarManager.Instance.UpdateLocalCustomAvatar();
                            }
                        }
                    }
                    break;
                }
            default:
                {
                    // With no load running (None) Update has nothing more to do.
                    return;
                }
        }
    }

    // ui button calls
    public void ChangeToWaitingScreen()
    {
        ChangeGameState(DroneGameState.WaitingScreen);
    }

    /// <summary>
    /// Sector sessions go to the control room instead of the mission room; the guard ignores the
    /// call while already there or headed there, so mission state and the server game state are
    /// reset only when a transition actually starts.
    /// </summary>
    public void ChangeToMission()
    {
        if (DroneSettings.isSector)
        {
            if (nextState != DroneGameState.ControlRoom && gameState != DroneGameState.ControlRoom)
            {
                ChangeGameState(DroneGameState.ControlRoom);
                droneMissionState = new DroneMissionState();
                SmartfoxManager.instance.gameState = null;
            }
        }
        else
        {
            if (nextState != DroneGameState.MissionRoom && gameState != DroneGameState.MissionRoom)
            {
                ChangeGameState(DroneGameState.MissionRoom);
                droneMissionState = new DroneMissionState();
                SmartfoxManager.instance.gameState = null;
            }

        }
        // Runs regardless of the guard above, so a robot-mode main pilot reports leaving the
        // cockpit on every call.
        if (DroneSettings.isMainPilot && IsRobotMode)
        {
            SmartfoxManager.instance.SendCockpitState(false);
        }

    }
    /// <summary>
    /// Unlike ChangeToCockpit this leaves userControl untouched and reports cockpit entry only from
    /// a replay room.
    /// </summary>
    public void ChangeToCockpitFromCodeEntry()
    {
        ChangeGameState(DroneGameState.Cockpit);
        if (DroneSettings.isReplayRoom)
        {
            SmartfoxManager.instance.SendCockpitState(true);
        }
    }
    /// <summary>
    /// Channel currently joined, or null; kept so the old channel can be left before joining
    /// another or returning to code entry.
    /// </summary>
    string joinedChannel;
    /// <summary>
    /// The channel is left through the client matching the current is2d value, then that client is
    /// deactivated and the channel forgotten before the transition starts.
    /// </summary>
    public void ChangeToCodeEntry()
    {
        if (joinedChannel != null)
        {
            if (DroneSettings.is2d)
            {
                twitchChatClient2d.LeaveChannel(joinedChannel);
            }
            else 
            {
                twitchChatClient.LeaveChannel(joinedChannel);
            }
        }
        if (DroneSettings.is2d)
        {
            twitchChatClient2d.gameObject.SetActive(false);
        }
        else 
        {
            twitchChatClient.gameObject.SetActive(false);
        }
        joinedChannel = null;
        Debug.Log("change to code entry");
        ChangeGameState(DroneGameState.CodeEntry);
    }
    public void ChangeToCockpit()
    {
        // Resets user control to 0 before the transition; any non-observer, or a replay room,
        // reports entering the cockpit.
        DroneSettings.userControl = 0;
        ChangeGameState(DroneGameState.Cockpit);
        if (!DroneSettings.isObserver|| DroneSettings.isReplayRoom)
        {
            SmartfoxManager.instance.SendCockpitState(true);
        }
    }

    /// <summary>
    /// A request equal to nextState returns before any side effect; since nextState is never
    /// cleared after a load, requesting the state already shown is ignored as well.
    /// </summary>
    void ChangeGameState(DroneGameState newState)
    {
        Debug.Log("Change State" + newState.ToString());
        if (newState == nextState)
        {
            return;
        }

        debug.SetActive(DroneSettings.debug);

        nextState = newState;

        // if selecting any thing from menu sound should be stops 
        if (nextState == DroneGameState.CodeEntry)
        {
            SoundManager.instance.SetValume(0);
        }
        else if (nextState == DroneGameState.MissionRoom)
        {
            if (!IsRaceMode)
            {
                SoundManager.instance.SetValume(0);
            }
            else
            {
                SoundManager.instance.ChangeBGMission(0.1f);
            }
        }
        else if (nextState == DroneGameState.Cockpit)
        {
            if (!IsRaceMode)
            {
                SoundManager.instance.SetValume(0);
                SoundManager.instance.SetMasterVolume(0);
            }
            else
            {
                SoundManager.instance.ChangeBGCockpit(0.1f);
            }

            
        }
        // Remote avatars stay hidden until Outro finishes.
        AvatarManager.Instance.SetRemoteAvatarActive(false);

        // The map is fetched only while not yet loaded; ChangeState keeps mission room and cockpit
        // waiting on this flag.
        if (!isMapLoaded)
        {
            StartCoroutine(LoadMap());
        }
        loadingState = LoadingState.Intro;

        var mainCamera = CameraController.Instance.transform;
        // During loading the main camera renders only layer 19; SceneSetting replaces this with
        // mainCameraLayerMask.
        Camera.main.cullingMask = 1 << 19;
        mainCamera.rotation = Quaternion.identity;
        loadingGroup.alpha = 0f;
        // Alpha ends at 1 within this frame, so the fade is opaque from the first loading frame.
        loadingGroup.alpha = 1f;

        // Forces the cockpit branch of ChangeState to load AR and cockpit objects again for this
        // transition.
        ARObjectsLoaded = false;

        // Virtual objects and drone sound are switched off for mission room and code entry; the
        // cockpit branch and Outro turn them back on.
        if (nextState == DroneGameState.MissionRoom || nextState == DroneGameState.CodeEntry)
        {
            
            virtualObject.SetActive(false);
            droneSound.SetActive(false);
        }
    }

    public bool IsNotCodeEntry()
    {
        if (gameState != DroneGameState.CodeEntry)
        {
            return true;
        }

        return false;
    }

    public bool IsCockpit()
    {
        return (gameState == DroneGameState.Cockpit);
    }

    public bool IsSettingsLoaded()
    {
        return (gameState == DroneGameState.MissionRoom || gameState == DroneGameState.Cockpit);
    }

    /// <summary>
    /// True both while heading to the cockpit and once there.
    /// </summary>
    public bool IsLoaingCockpit()
    {
        return (nextState == DroneGameState.Cockpit || gameState == DroneGameState.Cockpit);
    }

    public bool IsLoading()
    {
        if (loadingState != LoadingState.None)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only during the closing fade.
    /// </summary>
    public bool IsLoadingFade()
    {
        if (loadingState == LoadingState.Outro)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Commits nextState to gameState first, so the query methods report the new state even while
    /// the load is still waiting; returns true only once a scene load has been issued.
    /// </summary>
    bool ChangeState()
    {
        gameState = nextState;

        switch (gameState)
        {
            case DroneGameState.CodeEntry:
                {
                    HapticsManager.isInsideCockpit = false;
                    Debug.Log("loading code entry ");
                    cockpitLoader.ReleaseObjects();
                    // AR builds load the AR menu synchronously; other builds load the PC menu
                    // asynchronously.
                    if (XRManager.xrType == XRType.AR)
                    {
                        SceneManager.LoadScene("MenuAR");
                    }
                    else
                    {
                        SceneManager.LoadSceneAsync("MenuPC");
                    }
                    if (DroneSettings.is2d)
                    {
                        twitchChatClient2d.gameObject.SetActive(false);
                    }
                    else
                    {
                        twitchChatClient.gameObject.SetActive(false);
                    }
                    return true;
                }
            // Waiting screen and control room load without waiting for map data.
            case DroneGameState.WaitingScreen:
                {
                    SceneManager.LoadSceneAsync("WaitingScreen");
                    return true;
                }
            case DroneGameState.Cockpit:
                {

                    // Returning false keeps Update in SceneLoading until both the map and the
                    // config are loaded.
                    if (!isMapLoaded || !ConfigLoader.isConfigLoaded)
                    {
                        return false;
                    }
                    if (!ARObjectsLoaded)
                    {
                        virtualObject.SetActive(true);
                        arObjectManager.Load();
                        // The download coroutine runs on ARMarkerManager, so it is owned by that
                        // object rather than by this manager.
                        ARMarkerManager.Instance.StartCoroutine(ARMarkerManager.Instance.DownloadData());
                        if (!DroneSettings.isReplayRoom)
                        {
                            cockpitLoader.Load();
                        }
                        else // in case of replay room only load cockpit if in video mode
                        {
                            if (DroneSettings.videoMode == VideoMode.SECOND_PERSON)
                            {
                                cockpitLoader.Load();
                            }
                        }
                        ARObjectsLoaded = true;
                    }
                    // The cockpit scene loads only once CockpitLoader reports its video ready;
                    // until then this branch falls through to return false and is retried next
                    // frame.
                    if (CockpitLoader.instance.isVideoLoaded)
                    {
                        if (DroneSettings.is2d)
                        {
                            // In the cockpit the 2D chat panel shrinks to 0.6 scale at fixed
                            // anchored offsets with its background image and title hidden; the
                            // mission-room branch restores scale 1, the image and the title.
                            twitchTrans2d.anchoredPosition=new Vector2(-767, -430);
                            twitchTrans2d.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                            twitchTrans2d.GetComponent<Image>().sprite = twitchCockpitBG;
                            twitchTrans2d.GetComponent<Image>().enabled=(false);
                            twitchChatTitle.SetActive(false);
                            twitchTrans2d.sizeDelta = new Vector2(636.5f, 359f);
                        }
                        else
                        {
                            twitchTrans.position = new Vector3(2.68f, 0.2396859f, 0.067f);
                            twitchTrans.localScale = Vector3.one;
                            twitchTrans.rotation = Quaternion.Euler(0, 88.6f, 0);
                        }
                        SceneManager.LoadScene("cockpit");
                        DroneSettings.isInCockpit = true;
                        HapticsManager.isInsideCockpit = true;
                        isMissionCompleted = false;
                        return true;
                    }
                    else if (CockpitLoader.instance.isVideoLoadError)
                    {
                        // video loading error
                        loadingText.text = "Video loading Error ";
                    }
                    break;
                }
            case DroneGameState.MissionRoom:
                {
                    HapticsManager.isInsideCockpit = false;

                    // Mission room needs map and config but not the cockpit video.
                    if (!isMapLoaded || !ConfigLoader.isConfigLoaded)
                    {
                        return false;
                    }
                    cockpitLoader.ReleaseObjects();
                    DroneSettings.isInCockpit = false;

                    if (DroneSettings.is2d)
                    {
                        twitchTrans2d.anchoredPosition = new Vector2(654, -339);
                        twitchTrans2d.localScale = new Vector3(1, 1, 1);
                        twitchTrans2d.GetComponent<Image>().sprite = twitchMissionBG;
                        twitchTrans2d.GetComponent<Image>().enabled = (true);
                        twitchChatTitle.SetActive(true);
                        twitchTrans2d.sizeDelta = new Vector2(594f, 403f);
                        // A 3D observer in a 2D session gets the 3D mission scene and the 3D chat
                        // panel placement instead of mission2d.
                        if (DroneSettings.isObserver3d)
                        {
                            twitchTrans.position = new Vector3(2.79f, 0.363f, 1.77f);
                            twitchTrans.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                            twitchTrans.rotation = Quaternion.Euler(0, 65f, 0);
                            SceneManager.LoadScene("mission");
                        }
                        else
                        {
                            SceneManager.LoadScene("mission2d");
                        }
                    }
                    else
                    {                        
                        twitchTrans.position = new Vector3(2.79f, 0.363f, 1.77f);
                        twitchTrans.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                        twitchTrans.rotation = Quaternion.Euler(0, 65f, 0);
                        // AR builds use the AR briefing room scene; other 3D builds use the
                        // mission scene.
                        if (XRManager.xrType == XRType.AR)
                        {
                            SceneManager.LoadScene("BriefingRoomAR");
                        }
                        else
                        {
                            SceneManager.LoadScene("mission");
                        }
                    }
                    return true;
                }
            case DroneGameState.ControlRoom:
                {
                    HapticsManager.isInsideCockpit = false;
                    cockpitLoader.ReleaseObjects();
                    SceneManager.LoadScene("ControlRoom");
                    return true;
                }
        }
        // States not handled above also land here, leaving the loader retrying.
        return false;
    }
    /// <summary>
    /// Timer and dot counter for the loading text animation in Update.
    /// </summary>
    float loadingUpdate;
    int loadingCount;
    IEnumerator LoadMap()
    {
        Debug.Log("loading Map data");
        // The current time is appended to the query so every request URL is distinct.
        var mapUrl = DroneSettings.GetUrl("Map",
            DroneSettings.roomID.ToString()+"&t="+DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        Debug.Log("loading Map data " + mapUrl);
        WWW myWWW = new WWW(mapUrl);
        yield return myWWW;
        // WWW reports success as an empty error string; the body must also carry success equal to
        // 1 before anything is parsed.
        if (string.IsNullOrEmpty(myWWW.error))
        {
            /* main content */
            string content = myWWW.text;
            JSONObject resultData = new JSONObject(content);
            Debug.Log(content);
            Debug.Log("loading Map result  " + resultData["success"].n.ToString());
            // check result is sucess 
            if ((int)resultData["success"].n == 1)
            {
                MapData mapData = new MapData();
                DroneSettings.mapData = mapData;
                mapData.mapJsonData = resultData;
                if (!IsRaceMode)
                {
                    SoundManager.instance.SetValume(0);
                }
                if (gameMode == FreeFlightMode)
                {
                    DroneSettings.freeFlight = true;
                   SoundManager.instance.SetValume(0);
                   SoundManager.instance.SetMasterVolume(0);
                }
                // TryParse writes 0 on failure, so a missing or malformed coordinate silently
                // becomes 0.
                double topleftLon = 0;
                double topleftLat = 0;
                double toprightLon = 0;
                double toprightLat = 0;
                double bottomLon = 0;
                double bottomLat = 0;
                double.TryParse(resultData["info"][0]["top_left"]["longitude"].str, out topleftLon);
                double.TryParse(resultData["info"][0]["top_left"]["latitude"].str, out topleftLat);
                double.TryParse(resultData["info"][0]["top_right"]["longitude"].str, out toprightLon);
                double.TryParse(resultData["info"][0]["top_right"]["latitude"].str, out toprightLat);
                double.TryParse(resultData["info"][0]["bottom_right"]["longitude"].str, out bottomLon);
                double.TryParse(resultData["info"][0]["bottom_right"]["latitude"].str, out bottomLat);
                // Centre is the midpoint of the top-left and bottom-right corners; e.g. longitudes
                // 10.0 and 10.2 give 10.1.
                mapData.centerLongitude = (float)((bottomLon + topleftLon) / 2d);
                mapData.centerLatitude = (float)((bottomLat + topleftLat) / 2d);
                Debug.Log("center lat" + mapData.centerLatitude.ToString() + " lon " + mapData.centerLongitude.ToString());
                mapData.topLeftLongitude = topleftLon;
                mapData.topLeftLatitude = topleftLat;
                mapData.bottomRightLongitude = bottomLon;
                mapData.bottomRightLatitude = bottomLat;
                double.TryParse(resultData["info"][0]["takeoff_lat"].str, out mapData.takeoffLatitude);
                double.TryParse(resultData["info"][0]["takeoff_lng"].str, out mapData.takeoffLongitude);
                //# Get distance between topleft and topright for length
                float length = equirectangular((float)topleftLon, (float)topleftLat, (float)toprightLon, (float)toprightLat);
                float breadth = equirectangular((float)toprightLon, (float)toprightLat, (float)bottomLon, (float)bottomLat);
                // Factors convert degrees into distance units (ar) or map image pixels (map),
                // negated on the X axis; e.g. length 1000 over a longitude span of 0.01 gives
                // arXFactor -100000. A zero span, such as two unparsed corners, yields infinity or
                // NaN because double division does not throw.
                mapData.arXFactor = -(length / (bottomLon - topleftLon));
                mapData.arYFactor = breadth / (bottomLat - topleftLat);
                mapData.mapXFactor = -(MapData.mapImageWidth / (mapData.bottomRightLongitude - mapData.topLeftLongitude));
                mapData.mapYFactor = MapData.mapImageHeight / (mapData.bottomRightLatitude - mapData.topLeftLatitude);
                Debug.Log("length breadth " + length.ToString() + "   " + breadth.ToString());
                float magneticDec = 0;
                float magneticDecFollower = 0;
                float.TryParse(resultData["info"][0]["magnetic_declination"].str, out magneticDec);
                Debug.Log("magnetic_declination " + magneticDec.ToString());
                float.TryParse(resultData["info"][0]["magnetic_declination_follower"].str, out magneticDecFollower);
                DroneSettings.magnetic_declination = magneticDec;
                float groundLevel = 0;
                float.TryParse(resultData["info"][0]["ground_level"].str, out groundLevel);
                // The cast truncates toward zero, so a ground level of 12.7 becomes 12.
                DroneSettings.groundLevel = (int)groundLevel;
                DroneSettings.magnetic_declination_follower = magneticDecFollower;
                // Only the first mission is read; yielding LoadObjects makes this coroutine wait
                // until mission objects are stored before fetching images.
                if (resultData["info"][0]["missions"].Count > 0)
                {
                    MisiionData misiionData = new MisiionData();
                    DroneSettings.missionData = misiionData;
                    misiionData.mission_name = resultData["info"][0]["missions"][0]["mission_name"].str;
                    misiionData.missionDescription = resultData["info"][0]["missions"][0]["mission_description"].str;
                    int.TryParse(resultData["info"][0]["missions"][0]["missionID"].str,out misiionData.missionId);
                    yield return LoadObjects(resultData["info"][0]["missions"][0]["json_link"].str);
                    Debug.Log("mission ID" + misiionData.mission_name);
                }
                // Images are fetched one after another and isMapLoaded is set after both requests
                // finish, even if either failed, since failures only skip storing the texture.
                yield return LoadImageStatilite (resultData["info"][0]["map_satellite_download_link"].str);
                yield return LoadImageNormal (resultData["info"][0]["map_download_link"].str);
                    isMapLoaded = true;
                // Removing before adding keeps exactly one ReloadMap subscription however many
                // times the map loads.
                SmartfoxManager.OnMapReady -= ReloadMap;
                SmartfoxManager.OnMapReady += ReloadMap;
                if (DroneSettings.isReplayRoom)
                {
                    // A replay room asks the server for the mission set of this mission, level and
                    // room.
                    Sfs2X.Entities.Data.ISFSObject dataObj = new Sfs2X.Entities.Data.SFSObject();
                    // Send request to get mission and get videos joined in mission
                    dataObj.PutInt("mId", DroneSettings.missionData.missionId);
                    dataObj.PutInt("lId", 1);
                    dataObj.PutInt("rId", DroneSettings.roomID);
                    SmartfoxManager.instance.SendExtentionResponce("$Unity.mset", dataObj);
                }
                // With the direct-cockpit flag, only the LEFT seat sends the mission request and
                // announces the crew as ready.
                if (WaitingScreenControl.directCockpitflag)
                {
                    if (DroneSettings.seatPlace == SeatPlace.LEFT)
                    {
                        Sfs2X.Entities.Data.ISFSObject dataObj = new Sfs2X.Entities.Data.SFSObject();
                        // Send request to get mission and get videos joined in mission
                        dataObj.PutInt("mId", DroneSettings.missionData.missionId);
                        dataObj.PutInt("lId", 1);
                        dataObj.PutInt("rId", DroneSettings.roomID);
                        SmartfoxManager.instance.SendExtentionResponce("$Unity.mset", dataObj);

                        SmartfoxManager.instance.SendPublicMessage("CrewReady");
                    }
                }
            }
        }
        else
        {
            Debug.Log("loading Map failed");
        }
        // A failed load is tried again while a transition waits for the map.
        if (!isMapLoaded && loadingState != LoadingState.None)
        {
            yield return new WaitForSeconds(1);
            // Each retry is a new coroutine making a fresh request with a new timestamp.
            StartCoroutine(LoadMap());
        }
    }

    /// <summary>
    /// Subscribed to SmartfoxManager.OnMapReady by LoadMap.
    /// </summary>
    public void ReloadMap()
    {

        StartCoroutine(ReloadMapData());
    }
    /// <summary>
    /// Repeats LoadMap's parsing but only refreshes geometry and textures: it leaves isMapLoaded,
    /// mission data, sound, declination and ground level untouched and raises MapDataLoaded when
    /// done.
    /// </summary>
    IEnumerator ReloadMapData()
    {
        Debug.Log("Reloading map data");
        var mapUrl = DroneSettings.GetUrl("Map",
      DroneSettings.roomID.ToString() + "&t=" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        WWW myWWW = new WWW(mapUrl);
        yield return myWWW;
        if (string.IsNullOrEmpty(myWWW.error))
        {
            /* main content */
            string content = myWWW.text;
            JSONObject resultData = new JSONObject(content);
            Debug.Log(content);
            Debug.Log("result  " + resultData["success"].n.ToString());
            // check result is sucess 
            if ((int)resultData["success"].n == 1)
            {
                // The image coroutines start before the new MapData is created, but they store
                // their textures into DroneSettings.mapData only after their downloads finish, by
                // which time it holds the new object.
                StartCoroutine(LoadImageStatilite(resultData["info"][0]["map_satellite_download_link"].str));
                StartCoroutine(LoadImageNormal(resultData["info"][0]["map_download_link"].str));
                MapData mapData = new MapData();
                DroneSettings.mapData = mapData;
                mapData.mapJsonData = resultData;
                double topleftLon = 0;
                double topleftLat = 0;
                double toprightLon = 0;
                double toprightLat = 0;
                double bottomLon = 0;
                double bottomLat = 0;
                double.TryParse(resultData["info"][0]["top_left"]["longitude"].str, out topleftLon);
                double.TryParse(resultData["info"][0]["top_left"]["latitude"].str, out topleftLat);
                double.TryParse(resultData["info"][0]["top_right"]["longitude"].str, out toprightLon);
                double.TryParse(resultData["info"][0]["top_right"]["latitude"].str, out toprightLat);
                double.TryParse(resultData["info"][0]["bottom_right"]["longitude"].str, out bottomLon);
                double.TryParse(resultData["info"][0]["bottom_right"]["latitude"].str, out bottomLat);
                mapData.centerLongitude = (float)((bottomLon + topleftLon) / 2d);
                mapData.centerLatitude = (float)((bottomLat + topleftLat) / 2d);
                mapData.topLeftLongitude = topleftLon;
                mapData.topLeftLatitude = topleftLat;
                mapData.bottomRightLongitude = bottomLon;
                mapData.bottomRightLatitude = bottomLat;
                double.TryParse(resultData["info"][0]["takeoff_lat"].str, out mapData.takeoffLatitude);
                double.TryParse(resultData["info"][0]["takeoff_lng"].str, out mapData.takeoffLongitude);
                //# Get distance between topleft and topright for length
                float length = equirectangular((float)topleftLon, (float)topleftLat, (float)toprightLon, (float)toprightLat);
                float breadth = equirectangular((float)toprightLon, (float)toprightLat, (float)bottomLon, (float)bottomLat);
                mapData.arXFactor = (float)(-(length / (bottomLon - topleftLon)));
                mapData.arYFactor = (float)(breadth / (bottomLat - topleftLat));
                mapData.mapXFactor = (float)(-(MapData.mapImageWidth / (mapData.bottomRightLongitude - mapData.topLeftLongitude)));
                mapData.mapYFactor = (float)(MapData.mapImageHeight / (mapData.bottomRightLatitude - mapData.topLeftLatitude));
                MapDataLoaded();

            }
        }
    }
    /// <summary>
    /// Flat-earth distance between two points given in degrees: the longitude difference is scaled
    /// by the cosine of the first latitude, then the hypotenuse is multiplied by a fixed constant;
    /// e.g. at latitude 0 a longitude step of 0.001 gives about 364.2.
    /// </summary>
    float equirectangular(float lon1, float lat1, float lon2, float lat2)
    {
        var x = Mathf.Cos(lat1 * Mathf.PI / 180) * (lon2 - lon1);
        var y = (lat2 - lat1);
        return Mathf.Sqrt(x * x + y * y) * 364173;
    }
    /// <summary>
    /// Stores into whatever DroneSettings.mapData holds at completion and raises MapImageLoaded; a
    /// failed download is ignored.
    /// </summary>
    IEnumerator LoadImageStatilite(string url)
    {
        WWW myWWW = new WWW(url);
        yield return myWWW;
        if (string.IsNullOrEmpty(myWWW.error))
        {
            DroneSettings.mapData.satiliteTexture = myWWW.texture;
            MapImageLoaded();
        }
    }
    /// <summary>
    /// Same as the satellite loader but raises no event.
    /// </summary>
    IEnumerator LoadImageNormal(string url)
    {
        WWW myWWW = new WWW(url);
        yield return myWWW;
        if (string.IsNullOrEmpty(myWWW.error))
        {
            DroneSettings.mapData.normalTexture = myWWW.texture;
        }
    }
    public void LoadLogo(string url)
    {
        StartCoroutine(LoadLogoImage(url));
    }
    /// <summary>
    /// On failure logoTexture keeps its previous value.
    /// </summary>
    IEnumerator LoadLogoImage(string url)
    {
        WWW myWWW = new WWW(url);
        yield return myWWW;
        if (string.IsNullOrEmpty(myWWW.error))
        {
            logoTexture = myWWW.texture;
        }
    }
    /// <summary>
    /// The parsed file becomes DroneSettings.modeData; the time limit is written only when present,
    /// so otherwise an earlier value remains, and objects comes from the "objects" field.
    /// </summary>
    IEnumerator LoadObjects(string url)
    {
        Debug.Log("load objects " + url);
        WWW myWWW = new WWW(url);
        yield return myWWW;
        if (string.IsNullOrEmpty(myWWW.error))
        {
            /* main content */
            string content = myWWW.text;
            Debug.Log("load objects " + content);
            JSONObject currentMissionData = new JSONObject(content);
            DroneSettings.modeData = currentMissionData;
            // check if timelimit is preesent
            if (currentMissionData.HasField("missionTimeLimit"))
            {
                DroneSettings.missionData.missionTimeLimit = (int)currentMissionData["missionTimeLimit"].i;
            }
            DroneSettings.missionData.objects = currentMissionData["objects"];
            if (DebugText.instance != null)
            {
                DebugText.instance.SetText(content);
            }
        }
    }

    /// <summary>
    /// Gunners never get a chat client; for everyone else the client for the current presentation
    /// is shown and its text object hidden.
    /// </summary>
    public void EnableMixerChannel()
    {
        if (DroneSettings.isGunner)
        {
            return;
        }
        if (DroneSettings.is2d)
        {
            twitchChatClient2d.gameObject.SetActive(true);

            twitchTextObject2d.SetActive(false);
            
        }
        else
        {
            
            twitchChatClient.gameObject.SetActive(true);

            twitchTextObject.SetActive(false);
        }

    }

    /// <summary>
    /// Unlike EnableMixerChannel this has no gunner check and leaves the text objects alone.
    /// </summary>
    public void EnableTwitchChat()
    {
        if (DroneSettings.is2d)
        {
            twitchChatClient2d.gameObject.SetActive(true);
        }
        else
        {
            twitchChatClient.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Gunners are skipped; otherwise any previous channel is left before joining, so at most one
    /// channel is tracked in joinedChannel.
    /// </summary>
    public void JoinTwitchChannel(string channelName)
    {
        if (DroneSettings.isGunner)
        {
            return;
        }
        if (joinedChannel != null)
        {
            if (DroneSettings.is2d)
            {
                twitchChatClient2d.LeaveChannel(joinedChannel);
            }
            else
            {
                twitchChatClient.LeaveChannel(joinedChannel);
            }
        }
        if (DroneSettings.is2d)
        {
            twitchChatClient2d.gameObject.SetActive(true);
            twitchChatClient2d.JoinChannel(channelName);
        }
        else
        {
            twitchChatClient.gameObject.SetActive(true);
            twitchChatClient.JoinChannel(channelName);
        }
        joinedChannel = channelName;
    }
    public void SelectGamePadButton(GameObject buttonGameObject)
    {
        StartCoroutine(SelectTheButton(buttonGameObject));
    }
    /// <summary>
    /// Waits one frame before selecting; clearing the selection first matters because EventSystem
    /// ignores a request to select the object that is already selected.
    /// </summary>
    IEnumerator SelectTheButton(GameObject buttonGameObject)
    {
        yield return null;
        if (IsGamePadActive)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(buttonGameObject);
        }
    }
}
