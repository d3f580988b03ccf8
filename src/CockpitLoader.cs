/*
 * Builds the cockpit scene for a session from DroneSettings and tears it down again. Load runs
 * once until ReleaseObjects clears initDone. In order, it adds an optional 360 video object, then
 * either a simulator or a WebRTC video player, then the pilot screen, and last the cockpit model,
 * which must exist before the start-mode check can hide it. Static fields expose the loader,
 * player, simulation manager and cockpit data to other code. A CockpitChangeButton event shows or
 * hides the cockpit model.
 */
using Unity.WebRTC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;

public class CockpitLoader : MonoBehaviour
{
    [SerializeField]
    bool DisableEditorVideo = false;
    /// <summary>
    /// Overwritten from DroneSettings.cockpitModelId on each Load. On mobile XR it completes the
    /// resource path "Cockpits/cockpit" plus this number.
    /// </summary>
    [SerializeField]
    private int cockpitSeleted = 0;

    public GameObject virtualOrigin;

    public GameObject virtualCamera;

    public GameObject virtualCameraRight;
    [SerializeField]
    GameObject screen360Prefab;

    [SerializeField]
    GameObject screenFlatPrefab;

    [SerializeField]
    GameObject screenFlat2dPrefab;

    [SerializeField]
    GameObject screenMobilePrefab;

    [SerializeField]
    GameObject cockpit2dCrewPrefab;

    [SerializeField]
    GameObject cockpit2dCrewMobilePrefab;
    [SerializeField]
    GameObject cockpitARPrefab;

    [SerializeField]
    GameObject cockpitAR360Prefab;

    [SerializeField]
    GameObject video360Prefab;
    /// <summary>
    /// Created only in V360 video mode and destroyed by ReleaseObjects.
    /// </summary>
    GameObject video360;

    GameObject virtual360;
    public GameObject webRTCPlayerPrefab;
    public GameObject webRTCPlayerStereoPrefab;
    public GameObject webRTCPlayer360Prefab;
    public GameObject videoObject;
    public GameObject videoStereo;
    public GameObject localVideoObject;
    public GameObject simulatorPrefab;
    /// <summary>
    /// Set as soon as the simulator or player object exists, without waiting for a stream.
    /// VideoStatus can also set it.
    /// </summary>
    public bool isVideoLoaded = false;
    public bool isVideoLoadError = false;
    public static GunnerData gunnerData;
    GameObject currentCockpit;
    public static CockpitData currentCockpitData;
    public static GameObject pilotcockPit;
    public static SimulationManager simulationManager;
    public static CockpitLoader instance;
    public static WebRTCPlayer webRTCPlayer;
    /// <summary>
    /// Guards Load so that repeated calls do nothing until ReleaseObjects clears it.
    /// </summary>
    bool initDone;
    private void Awake()
    {
        instance = this;
        isVideoLoaded = false;
        // The event is static, so OnDestroy removes the handler to keep it from reaching a
        // destroyed loader.
        CockpitChangeButton.onCockpitChange += CockpitChanged;
    }
    private void OnDestroy()
    {
        CockpitChangeButton.onCockpitChange -= CockpitChanged;
    }
    void CockpitChanged(bool isCockpit3D)
    {
        // Needs Load to have created the cockpit first. True shows the 3D cockpit model and false
        // hides it.
        currentCockpit.SetActive(isCockpit3D);
    }
    public void ReleaseObjects()
    {
        Debug.Log("ReleaseObjects " + currentCockpit);
        if (pilotcockPit != null)
            Destroy(pilotcockPit);
        // Static fields are nulled explicitly because they outlive this loader.
        pilotcockPit = null;
        if (currentCockpit != null)
            Destroy(currentCockpit);
        currentCockpit = null;
        if (video360 != null)
            Destroy(video360);

        if (webRTCPlayer != null)
            Destroy(webRTCPlayer.gameObject);
        webRTCPlayer = null;
        // Clearing initDone lets the next Load build everything again.
        isVideoLoadError = false;
        initDone = false;
    }

    public void UnloadGroundCamera()
    {
    }
    public void LoadGroundCameraPlayer(string url)
    {
    }


    public void SwitchToGroundCamera()
    {
    }

    public void SwitchToDroneCamera()
    {
    }

    public void Load()
    {
        if (initDone)
            return;
        initDone = true;
        // Removes objects left from an earlier build. pilotcockPit is static and can still hold
        // one.
        if (pilotcockPit != null)
            Destroy(pilotcockPit.gameObject);

        if (currentCockpit != null)
            Destroy(currentCockpit);

        if (DroneSettings.videoMode == VideoMode.V360)
        {
            video360 = GameObject.Instantiate(video360Prefab);
        }

        cockpitSeleted = DroneSettings.cockpitModelId;
        // The simulator is placed under the loader's parent. With no stream to wait for, video
        // counts as loaded at once, and the virtual camera is set to clear to a solid colour.
        if (DroneSettings.droneType == (int)DroneType.SIMULATOR)
        {
            var simObject = GameObject.Instantiate(simulatorPrefab, transform.parent);
            simulationManager = simObject.GetComponent<SimulationManager>();
            isVideoLoaded = true;
            virtualCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        }
        else
            LoadVideoPlayer();
        // The cockpit model has to come after the screen and before the start-mode check, which
        // calls SetActive on it.
        LoadCockpitScreen();
        LoadCockpitSphere();

        // HasField is checked first, so a config without "startmode" keeps the cockpit visible.
        // The value "fpv" hides it from the start.
        if (ConfigLoader.configData.HasField("startmode") && ConfigLoader.configData["startmode"].str == "fpv")
        {
            currentCockpit.SetActive(false);
        }
    }

    /// <summary>
    /// Instantiates the player prefab that matches the video mode. In stereo mode, each virtual eye
    /// camera is added to the URP stack of the matching eye camera, so the cockpit draws over that
    /// eye's video. The flat player stacks the single virtual camera onto the first Camera in its
    /// children. The 360 player gets no stack.
    /// </summary>
    void LoadVideoPlayer()
    {
        GameObject playerSTreem = null;
        if (DroneSettings.videoMode == VideoMode.STEREO)
        {
            playerSTreem = GameObject.Instantiate(webRTCPlayerStereoPrefab);
            var  leftCameraData = playerSTreem.GetComponent<LiveVideoScreens>().leftCamera.GetUniversalAdditionalCameraData();
            var  rightCameraData = playerSTreem.GetComponent<LiveVideoScreens>().rightCamera.GetUniversalAdditionalCameraData();
            leftCameraData.cameraStack.Add(virtualCamera.GetComponent<Camera>());
            rightCameraData.cameraStack.Add(virtualCameraRight.GetComponent<Camera>());
        }

        else if (DroneSettings.videoMode == VideoMode.V360)
        {
            playerSTreem = GameObject.Instantiate(webRTCPlayer360Prefab);
        }
        else
        {
            playerSTreem = GameObject.Instantiate(webRTCPlayerPrefab);
            if (DroneSettings.videoMode != VideoMode.V360)
            {
                var camData = playerSTreem.GetComponentInChildren<Camera>().GetUniversalAdditionalCameraData();
                camData.cameraStack.Add(virtualCamera.GetComponent<Camera>());
            }
        }

        // The chosen prefab must carry WebRTCPlayer on its root. It takes the stream id from
        // DroneSettings and is published through the static field.
        var webrtcPlayer = playerSTreem.GetComponent<WebRTCPlayer>();
        webrtcPlayer.streamingId = DroneSettings.webrtcStreamId;
        webRTCPlayer = webrtcPlayer;
        isVideoLoaded = true;
    }

    void VideoStatus(WebRTCPlayer.VideoStatus status)
    {
        // Only the Loaded status changes the flag; other statuses leave it as it was.
        if (status == WebRTCPlayer.VideoStatus.Loaded)
        {
            isVideoLoaded = true;
        }
    }
    /// <summary>
    /// Replaces any existing cockpit model, placing the new one at the origin with no rotation.
    /// Mobile XR loads a numbered model from Resources, e.g. cockpitModelId 1 gives
    /// "Cockpits/cockpit1", and hands it and its seat to PerformenceTest. Every other XR type loads
    /// "Cockpits/cockpitForAvatars".
    /// </summary>
    void LoadCockpitSphere()
    {
        if (currentCockpit != null)
            Destroy(currentCockpit);
        if (XRManager.xrType == XRType.MOBILE)
        {
            currentCockpit = Instantiate(Resources.Load("Cockpits/cockpit" + cockpitSeleted), Vector3.zero, Quaternion.identity) as GameObject;
            currentCockpitData = currentCockpit.GetComponent<CockpitData>();
            PerformenceTest.cockpit = currentCockpit;
            PerformenceTest.cockpitSeat = currentCockpitData.seatObject;
        }
        else
        {
            currentCockpit = Instantiate(Resources.Load("Cockpits/cockpitForAvatars"), Vector3.zero, Quaternion.identity) as GameObject;
            currentCockpitData = currentCockpit.GetComponent<CockpitData>();
        }
    }

    /// <summary>
    /// 3D observers get the crew cockpit prefab and everyone else gets the flat 2D screen. Both use
    /// the same fixed pose turned 180 degrees about Y, and then the CockpitObjectLoader in the new
    /// object's children is loaded.
    /// </summary>
    void LoadCockpitScreen()
    {
        if (DroneSettings.isObserver3d)
        {
            pilotcockPit = Instantiate(cockpit2dCrewPrefab, new Vector3(0.354f, 0.165f, -0.197f), Quaternion.Euler(0, -180, 0));
        }
        else
        {
            pilotcockPit = Instantiate(screenFlat2dPrefab, new Vector3(0.354f, 0.165f, -0.197f), Quaternion.Euler(0, -180, 0));
        }
        pilotcockPit.GetComponentInChildren<CockpitObjectLoader>().Load();
    }

}
