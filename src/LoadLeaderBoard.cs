/*
 * Fills and switches the race leaderboard panel: a team board and a pilot board, each with an
 * all-time and a recent list, plus a last-race view. In race mode, Start waits for the game mode
 * and the mission id, then starts one download coroutine per list. Clients that are not the main
 * pilot reload all boards when the left-seat user changes. Each download turns the JSON reply into
 * prefab rows under its list parent and retries after a failure. Toggle handlers switch the view
 * locally and broadcast it as a LeaderState message, and OnReceiveState applies a received state
 * so every client shows the same view.
 */
using Mapbox.VectorTile.ExtensionMethods;
using Mapbox.VectorTile.Geometry;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadLeaderBoard : MonoBehaviour
{
    public GameObject leaderBoard;
    public GameObject leaderBoardPilot;
    public GameObject LastRaceObject;
    public Toggle leaderBoardToggle;
    public Toggle leaderBoardPilotToggle;
    public Toggle lastRaceToggle;
    public Transform leaderBoardParent;
    public Transform leaderBoardRecentParent;

    public Toggle leaderBoardAll;
    public Toggle leaderBoardRecent;
    public GameObject leaderBoardItemPrefab;
    public GameObject leaderBoardItemCollectionPrefab;
    public GameObject headerLeaderboard;
    public GameObject headerLeaderboardCollection;
    public Sprite[] AvatarSprites;

    public Transform leaderBoardPilotParent;
    public Transform leaderBoardPilotRecentParent;

    public Toggle leaderBoardPilotAll;
    public Toggle leaderBoardPilotRecent;
    public GameObject leaderBoardPilotItemPrefab;

    /// <summary>
    /// Failure counters: loadCount covers both team lists and loadCountPilot covers both pilot
    /// lists. Neither is reset anywhere in this class, so each group gets at most four retries over
    /// the component's life, including retries after reloads.
    /// </summary>
    private int loadCount;
    private int loadCountPilot;
    private bool isBoardsLoading;
    private void Start()
    {
        // Outside race mode the object is deactivated before any event subscription or download
        // starts.
        if (!GameStateManager.IsRaceMode)
        {
            gameObject.SetActive(false);
            return;
        }

        // The last-race tab starts selected.
        lastRaceToggle.isOn = true;


        SmartfoxManager.onLeftUserUpdate += OnLeftUserLogin;

        StartCoroutine(LoabBoards());

        SmartfoxManager.instance.onLeaderBoardStatus += OnReceiveState;
    }

    private void OnLeftUserLogin(int userID, string name, int avatarId, int platformType)
    {
        // Only clients that are not the main pilot reload when the left-seat user changes; the
        // main pilot keeps the boards loaded from Start.
        if (!DroneSettings.isMainPilot)
        {
            
            StartCoroutine(LoabBoards());
        }
    }

    private IEnumerator LoabBoards()
    {
        // Waits one frame at a time until a game mode is set, because LoadBoard picks its header
        // and row prefab from it.
        while(GameStateManager.gameMode == "")
        {
            yield return null;
        }

        StartCoroutine(LoadLeaderBoards());
        // The all-time pilot list sends the passcode alone, or an empty string when it is null;
        // the recent list appends "&recent" to the passcode.
        StartCoroutine(LoadBoardPilot(DroneSettings.GetUrl("LeaderboardPilot", DroneSettings.passcodeStr ?? ""), leaderBoardPilotParent));
        StartCoroutine(LoadBoardPilot(DroneSettings.GetUrl("LeaderboardPilot", DroneSettings.passcodeStr + "&recent"), leaderBoardPilotRecentParent));
    }

    private void OnDestroy()
    {
        SmartfoxManager.instance.onLeaderBoardStatus -= OnReceiveState;
     
        SmartfoxManager.onLeftUserUpdate -= OnLeftUserLogin;
    }

    private IEnumerator LoadLeaderBoards()
    {
        isBoardsLoading = true;
        // Waits until mission data exists with a nonzero id, because that id is the key in both
        // team board URLs.
        while (DroneSettings.missionData == null || DroneSettings.missionData.missionId == 0)
        {
            yield return null;
        }

        StartCoroutine(LoadBoard(DroneSettings.GetUrl("Leaderboard", DroneSettings.missionData.missionId.ToString()), leaderBoardParent));
        StartCoroutine(LoadBoard(DroneSettings.GetUrl("Leaderboard", DroneSettings.missionData.missionId.ToString() + "&recent"), leaderBoardRecentParent));
    }

    public void SendLeaderBoardState()
    {
        // The team toggle takes precedence over the pilot toggle, and with neither on the state is
        // LAST_RACE, so -1 is always replaced. Within a board, All being off selects the recent
        // list (TEAM_LAST or PILOT_LAST).
        int sate = -1;

        if(leaderBoardToggle.isOn)
        {
            if(leaderBoardAll.isOn)
                sate = (int)LeaderBoardState.TEAM_ALL;
            else
                sate = (int)LeaderBoardState.TEAM_LAST;
        }
        else if(leaderBoardPilotToggle.isOn)
        {
            if (leaderBoardPilotAll.isOn)
                sate = (int)LeaderBoardState.PILOT_ALL;
            else
                sate = (int)LeaderBoardState.PILOT_LAST;
        }
        else
        {
            sate = (int)LeaderBoardState.LAST_RACE;
        }
        // The state travels as the int "state" in a public "LeaderState" room message;
        // OnReceiveState reads the same key.
        var resData = new Sfs2X.Entities.Data.SFSObject();
        resData.PutInt("state", sate);
        SmartfoxManager.instance.sfs.Send(new Sfs2X.Requests.PublicMessageRequest
        ("LeaderState", resData, null));
    }

    public void OnReceiveState(Sfs2X.Entities.Data.ISFSObject sfso)
    {
        int state = sfso.GetInt("state");

        // The last-race view is hidden first and shown again only for LAST_RACE, so each branch
        // leaves exactly one of the three views active.
        LastRaceObject.SetActive(false);
        
        if ((LeaderBoardState)state == LeaderBoardState.LAST_RACE)
        {
            lastRaceToggle.isOn = true;
            LastRaceObject.SetActive(true);
            leaderBoard.SetActive(false);
            leaderBoardPilot.SetActive(false);
        }
        else if ((LeaderBoardState)state == LeaderBoardState.TEAM_ALL || (LeaderBoardState)state == LeaderBoardState.TEAM_LAST)
        {
            leaderBoardToggle.isOn = true;

            leaderBoard.SetActive(true);
            leaderBoardPilot.SetActive(false);
            if ((LeaderBoardState)state == LeaderBoardState.TEAM_ALL)
            {
                leaderBoardAll.isOn = true;
                leaderBoardParent.gameObject.SetActive(true);
                leaderBoardRecentParent.gameObject.SetActive(false);
            }
            else
            {
                leaderBoardParent.gameObject.SetActive(false);
                leaderBoardRecentParent.gameObject.SetActive(true);
                leaderBoardRecent.isOn = true;
            }
        }
        else
        {
            // Every other state value lands here: PILOT_ALL shows the all-time pilot list, and any
            // other value, including PILOT_LAST, shows the recent one.
            leaderBoardPilotToggle.isOn = true;
            
            leaderBoard.SetActive(false);
            leaderBoardPilot.SetActive(true);
            if ((LeaderBoardState)state == LeaderBoardState.PILOT_ALL)
            {
                leaderBoardPilotParent.gameObject.SetActive(true);
                leaderBoardPilotRecentParent.gameObject.SetActive(false);
                leaderBoardPilotAll.isOn = true;
            }
            else
            {
                leaderBoardPilotParent.gameObject.SetActive(false);
                leaderBoardPilotRecentParent.gameObject.SetActive(true);
                leaderBoardPilotRecent.isOn = true;
            }
        }
    }

    public void OnBoardChange()
    {
        // Observers return without changing or broadcasting anything; their view changes only
        // through OnReceiveState.
        if (DroneSettings.isObserver)
            return;

        if(lastRaceToggle.isOn)
        {
            LastRaceObject.SetActive(true);
            leaderBoard.SetActive(false);
            leaderBoardPilot.SetActive(false);
        }
        else if(leaderBoardToggle.isOn)
        {
            leaderBoard.SetActive(true);
            leaderBoardPilot.SetActive(false);
            LastRaceObject.SetActive(false);
        }
        else
        {
            leaderBoard.SetActive(false);
            leaderBoardPilot.SetActive(true);
            LastRaceObject.SetActive(false);
        }

        // The broadcast comes after the local view is set, so the other clients follow this one.
        SendLeaderBoardState();
    }

    public void OnLeaderBoardChange()
    {
        if (DroneSettings.isObserver)
            return;

        // With All on, the all-time team list is shown; otherwise the recent one is shown. The
        // choice is then broadcast as TEAM_ALL or TEAM_LAST.
        if(leaderBoardAll.isOn)
        {
            leaderBoardParent.gameObject.SetActive(true);
            leaderBoardRecentParent.gameObject.SetActive(false);
        }
        else
        {
            leaderBoardParent.gameObject.SetActive(false);
            leaderBoardRecentParent.gameObject.SetActive(true);
        }

        SendLeaderBoardState();
    }

    public void OnLeaderBoardPilotChange()
    {
        if (DroneSettings.isObserver)
            return;

        if(leaderBoardPilotAll.isOn)
        {
            leaderBoardPilotParent.gameObject.SetActive(true);
            leaderBoardPilotRecentParent.gameObject.SetActive(false);
        }
        else
        {
            leaderBoardPilotParent.gameObject.SetActive(false);
            leaderBoardPilotRecentParent.gameObject.SetActive(true);
        }

        SendLeaderBoardState();
    }

    IEnumerator LoadBoard(string url, Transform listParent)
    {
        // Yielding the WWW request suspends the coroutine until the download ends, whether it
        // succeeded or failed.
        WWW myWWW = new WWW(url);
        yield return myWWW;
        // Old rows are cleared when the answer arrives, so a reload, a retry or loads that overlap
        // do not stack duplicate rows.
        foreach (Transform item in listParent)
        {
            Destroy(item.gameObject);
        }

        Debug.Log("mission " + url);

        if (string.IsNullOrEmpty(myWWW.error))
        {

            JSONObject jsonObject = new JSONObject(myWWW.text);

            GameObject itemPrefab;

            // Collection missions use their own header and row prefab, which show items collected
            // and a completion status instead of the shield score.
            if(GameStateManager.gameMode == GameStateManager.CollectionMode) //for collection missions
            {
                    headerLeaderboard.SetActive(false);
                    headerLeaderboardCollection.SetActive(true);

                    itemPrefab = leaderBoardItemCollectionPrefab;

            }
            else
            {
                headerLeaderboard.SetActive(true);
                headerLeaderboardCollection.SetActive(false);
                itemPrefab = leaderBoardItemPrefab;
            }

            // A reply whose success field is not 1 counts as a failure and takes the same retry
            // path as a network error.
            if (jsonObject["success"].n == 1)
            {
                
                for (int i = 0; i < jsonObject["info"].Count; i++)
                {
                    LeaderBoardItem item = Instantiate(itemPrefab).GetComponent<LeaderBoardItem>();

                    item.date.text = jsonObject["info"][i]["date"].str ?? "";
                    item.rank.text = jsonObject["info"][i]["rank"].n.ToString() ?? "";
                    item.nickName.text = jsonObject["info"][i]["nickName"].str;

                    // The avatar number from the reply indexes AvatarSprites directly, so it must
                    // lie within the array.
                    item.avatar.sprite = AvatarSprites[(int)jsonObject["info"][i]["avatar"].n];

                    // Duration is whole seconds, split into minutes and zero-padded seconds; for
                    // example, 125 gives 2 and 5 and shows "2:05".
                    int dur = (int)jsonObject["info"][i]["duration"].n;
                    int mins = dur / 60;
                    int seconds = dur % 60;
                    item.time.text = string.Format("{0:0}:{1:00}", mins, seconds);
                    // Passing false keeps the prefab's local position, rotation and scale instead
                    // of keeping its world pose under the new parent.
                    item.transform.SetParent(listParent, false);

                    if (GameStateManager.gameMode == GameStateManager.CollectionMode) //for collection missions
                    {
                        item.score.text = jsonObject["info"][i]["items_collected"].n.ToString() ?? "";
                      
                        // A raceSuccess of 1 shows COMPLETE in the prefab's colour; any other
                        // value shows PARTIAL in yellow.
                        if((int)jsonObject["info"][i]["raceSuccess"].n == 1)
                        {
                            item.status.text = "COMPLETE";
                        }
                        else
                        {
                            item.status.text = "PARTIAL";
                            item.status.color = Color.yellow;
                        }

                    }
                    else
                    {
                        item.score.text = jsonObject["info"][i]["shield_score"].n.ToString() ?? "";
                    }
                }
            }
            else
            {
                // A retry reuses the same URL and list parent. Because the counter is increased
                // before the check, failures one to four start another attempt and the fifth does
                // not.
                loadCount++;
                if (loadCount < 5)
                {
                    //if mission not uploaded yet, retry to fetch
                    StartCoroutine(LoadBoard(url, listParent));
                }

            }
        }
        else
        {
            loadCount++;
            if (loadCount < 5)
            {
                //if mission not uploaded yet, retry to fetch
                StartCoroutine(LoadBoard(url, listParent));
            }
        }
        // Disposed after the reply has been read and after any retry has started with its own new
        // request.
        myWWW.Dispose();
    }

    IEnumerator LoadBoardPilot(string url, Transform listParent)
    {
        // Same flow as LoadBoard, but with the single pilot row prefab and its own counter,
        // loadCountPilot.
        WWW myWWW = new WWW(url);
        yield return myWWW;
        foreach (Transform item in listParent)
        {
            Destroy(item.gameObject);
        }

    
        Debug.Log("mission " + url);

        if (string.IsNullOrEmpty(myWWW.error))
        {

            JSONObject jsonObject = new JSONObject(myWWW.text);

            if (jsonObject["success"].n == 1)
            {
                for (int i = 0; i < jsonObject["info"].Count; i++)
                {
                    LeaderBoardPilotItem item = Instantiate(leaderBoardPilotItemPrefab).GetComponent<LeaderBoardPilotItem>();

                    item.date.text = jsonObject["info"][i]["date"].str ?? "";

                    int dur = (int)jsonObject["info"][i]["duration"].n;
                    int mins = dur / 60;
                    int seconds = dur % 60;

                    // A raceSuccess of 2 shows the time as "-:--"; the duration is still computed
                    // but not shown for that row.
                    if((int)jsonObject["info"][i]["raceSuccess"].n == 2)
                        item.time.text = "-:--";
                    else
                        item.time.text = string.Format("{0:0}:{1:00}", mins, seconds);
                   
                    item.race.text = jsonObject["info"][i]["raceName"].str ?? "";

                    // The pilot reply names the score field shieldScore, unlike shield_score in
                    // the team reply.
                    item.score.text = jsonObject["info"][i]["shieldScore"].n.ToString() ?? "";

                    item.transform.SetParent(listParent, false);
                    
                }
            }
            else
            {
                loadCountPilot++;
                if (loadCountPilot < 5)
                {
                    //if mission not uploaded yet, retry to fetch
                    StartCoroutine(LoadBoardPilot(url, listParent));
                }

            }
        }
        else
        {
            loadCountPilot++;
            if (loadCountPilot < 5)
            {
                //if mission not uploaded yet, retry to fetch
                StartCoroutine(LoadBoardPilot(url, listParent));
            }
        }
        myWWW.Dispose();
    }
}
