/*
 * Drives the mission briefing screen: the mission name and description, both pilots' names and
 * avatars, a header chosen from the game mode, and a ready button and map enabled by the briefing
 * config. A ready press on the left seat sends the mission selection as an mset request and a
 * CrewReady room message. The onStartMission event then switches to the cockpit. Server and input
 * events are subscribed in Start and removed in OnDestroy.
 */
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holder of one mission's fields; Load reads mission_name and missionDescription from
/// DroneSettings.missionData, and OnReadyClick sends its missionId.
/// </summary>
public class MisiionData
{
    public JSONObject data;
    public int missionId;
    public string mission_name;
    public string missionDescription;
    public int missionTimeLimit;
    public JSONObject objects;
}

public class MissionMenu : MonoBehaviour
{
    [SerializeField]
    private Sprite[] avatarSprites;
    public GameObject readyButton;
    [SerializeField]
    private Text headerText;
    [SerializeField]
    private TMP_Text leftPilotName;
    [SerializeField]
    private TMP_Text rightPilotName;
    [SerializeField]
    private Image LeftPilotImage;
    [SerializeField]
    private Image rightPilotImage;

    [SerializeField]
    private GameObject map;

    [SerializeField]
    private Text missionName;
    [SerializeField]
    private Text missionDes;

    [HeaderAttribute("Common")]
    [SerializeField]
    private Transform root;

    [HeaderAttribute("Tourism")]
    [SerializeField]
    private GameObject placeListObject;

    static bool isRemoteLoggedIn = false;
    private bool isSendToCockpit;

    private bool sendReady;

    // Start is called before the first frame update

    void Start()
    {
        Load();
        SmartfoxManager.instance.onStartMission += OnNextClick;
        SmartfoxManager.onLeftUserUpdate += LeftUserUpdate;
        SmartfoxManager.onRightUserUpdate += RightUserUpdate;
        SmartfoxManager.OnReactivateMset += ReactivateMset;
        SmartfoxPublicMessages.OnCrewReady += OnReadyClickRemote;

        RalveLixInputManager.WestButton += OnReadyClick;


        UpdateNames();

        // Header precedence: a custom logo string first, then RVR, tourism, free flight, discovery
        // and robot. When none applies, the text stays as set in the scene.
        if (!string.IsNullOrEmpty(GameStateManager.logoStr))
        {
            headerText.text = GameStateManager.logoStr;
        }
        else if (GameStateManager.IsRvr)
        {
            headerText.text = "RVR";
        }
        else if (GameStateManager.gameMode == GameStateManager.TourismMode)
        {
            headerText.text = "TOUR";
        }
        else if (GameStateManager.gameMode == GameStateManager.FreeFlightMode)
        {
            headerText.text = "FLIGHT";
        }
        else if (GameStateManager.IsDiscoveryMode)
        {
            headerText.text = "BE THERE";
        }
        else if (GameStateManager.IsRobotMode)
        {
            headerText.text = "ROBOT";
        }

        // Non-main pilots see the button, if the config shows it at all, but cannot press it.
        if (!DroneSettings.isMainPilot)
        {

            readyButton.GetComponent<Button>().interactable = false;
        }

        // The ready button and the map both start hidden and are shown only when the briefing
        // config lists an item with the key crewready or map.
        readyButton.SetActive(false);
        map.SetActive(false);
        for (int i = 0; i < ConfigLoader.configData["briefing"].Count; i++)
        {
            var item = ConfigLoader.configData["briefing"][i];

            if (item["key"].str == "crewready")
            {
                readyButton.SetActive(true);
            }
            else if (item["key"].str == "map")
            {
                map.SetActive(true);
            }
        }

        // Account type 3 never gets the ready button, whatever the config lists.
        if (DroneSettings.accountType == 3)
        {
            readyButton.SetActive(false);
        }


        AnalyticsManager.SendCustomEvent("briefingRoom");
    }



    private void OnDestroy()
    {
        SmartfoxManager.instance.onStartMission -= OnNextClick;

        SmartfoxManager.onLeftUserUpdate -= LeftUserUpdate;
        SmartfoxManager.onRightUserUpdate -= RightUserUpdate;
        SmartfoxManager.OnReactivateMset -= ReactivateMset;
        SmartfoxPublicMessages.OnCrewReady -= OnReadyClickRemote;
        RalveLixInputManager.WestButton -= OnReadyClick;
    }

    /// <summary>
    /// The name comes from DroneSettings.leftPilotName rather than the name argument, and the image
    /// is shown only when that name is non-empty. avatarId must be a valid index into
    /// avatarSprites.
    /// </summary>
    public void LeftUserUpdate(int userID, string name, int avatarId, int platformType)
    {
        if (leftPilotName != null)
        {
            leftPilotName.text = DroneSettings.leftPilotName;
        }

        if (DroneSettings.leftPilotName != "")
        {
            LeftPilotImage.gameObject.SetActive(true);
            LeftPilotImage.sprite = avatarSprites[avatarId];
        }
        else
        {
            LeftPilotImage.gameObject.SetActive(false);
        }
    }

    public void RightUserUpdate(int userID, string name, int avatarId, int platformType)
    {
        if (rightPilotName != null)
        {
            rightPilotName.text = DroneSettings.rightpilotName;
        }
        if (DroneSettings.rightpilotName != "")
        {

            rightPilotImage.gameObject.SetActive(true);
            rightPilotImage.sprite = avatarSprites[avatarId];
        }
        else
        {
            rightPilotImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// All four name and avatar fields are written only when leftPilotName is assigned. Images are
    /// switched on for non-empty names but never switched off here; the per-seat update handlers do
    /// that.
    /// </summary>
    public void UpdateNames()
    {
        if (leftPilotName != null)
        {
            leftPilotName.text = DroneSettings.leftPilotName;
            rightPilotName.text = DroneSettings.rightpilotName;

            LeftPilotImage.sprite = avatarSprites[DroneSettings.leftPilotAvatarId];
            rightPilotImage.sprite = avatarSprites[DroneSettings.rightPilotAvatarId];

        }

        if (DroneSettings.leftPilotName != "")
        {
            LeftPilotImage.gameObject.SetActive(true);
        }

        if (DroneSettings.rightpilotName != "")
        {
            rightPilotImage.gameObject.SetActive(true);
        }

        isRemoteLoggedIn = true;
    }

    private void OnReadyClickRemote()
    {
        if (readyButton != null)
        {
            readyButton.SetActive(false);
        }
    }

    public void OnReadyClick()
    {
        // sendReady makes the press act only once until ReactivateMset clears it; the button hides
        // on the first press on every seat.
        if (!sendReady)
        {
            SoundManager.instance.PlayButtonClick();
            sendReady = true;
            readyButton.SetActive(false);

            // Only the left seat sends the mset extension request (mission id, lId 1 and the room
            // id) and the CrewReady public message. Other seats only hide their button.
            if (DroneSettings.seatPlace == SeatPlace.LEFT)
            {
                var req = new SFSObject();
                req.PutInt("mId", DroneSettings.missionData.missionId);

                req.PutInt("lId", 1);
                req.PutInt("rId", DroneSettings.roomID);
                SmartfoxManager.instance.SendExtentionResponce("$Unity.mset", req, false);
                SmartfoxManager.instance.SendPublicMessage("CrewReady");
                Debug.Log("mset sent " + DroneSettings.missionData.missionId.ToString());
            }

            Debug.Log("mset ready");
        }
    }

    /// <summary>
    /// Re-arms the ready flow by showing the button and clearing sendReady, so the next press sends
    /// again.
    /// </summary>
    public void ReactivateMset()
    {
        readyButton.SetActive(true);
        sendReady = false;
    }

    public void StartSimulator()
    {
        // Unlike OnNextClick, this sets the drone type to the simulator before switching to the
        // cockpit.
        DroneSettings.droneType = DroneSettings.DRONE_SIMULATOR;

        GameStateManager.instace.ChangeToCockpit();
        
    }

    public void OnNextClick()
    {
        GameStateManager.instace.ChangeToCockpit();
    }

    void Load()
    {
        missionName.text = DroneSettings.missionData.mission_name;
        missionDes.text = DroneSettings.missionData.missionDescription;
        // Tourism missions add the place list under root. Outside 2D it gets a fixed local
        // position, rotation and scale; in 2D it keeps the prefab's layout.
        if (GameStateManager.gameMode == GameStateManager.TourismMode)
        {
            GameObject go = Instantiate(placeListObject, root, false);

            if (!DroneSettings.is2d)
            {
                go.transform.localPosition = new Vector3(2.32f, 0.218f, -1.13f);
                go.transform.localRotation = Quaternion.Euler(0.0f, 125f, 0.0f);
                go.transform.localScale = new Vector3(0.0035f, 0.0035f, 0.0035f);
            }
        }
    }

    public void OnExitClicked()
    {
        SoundManager.instance.PlayButtonClick();
        Application.Quit();
    }
}
