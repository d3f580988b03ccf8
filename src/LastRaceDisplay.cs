/*
 * Fills a list with the last race results for the current passcode and mission, one prefab row per
 * entry in server order. It loads once at Start and again on every left-seat user update from
 * SmartfoxManager, but only for users who are not the main pilot. Each load destroys the old rows
 * when its answer arrives, so loads that overlap leave one set of rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LastRaceDisplay : MonoBehaviour
{
    [SerializeField] private GameObject LastRaceItemPrefab = null;
    [SerializeField] private Transform listParent = null;
    
    private void Start()
    {
        SmartfoxManager.onLeftUserUpdate += OnLeftUserLogin;
        StartCoroutine(LoadLastRace());
    }

    private void OnDestroy()
    {
        SmartfoxManager.onLeftUserUpdate -= OnLeftUserLogin;
    }

    private void OnLeftUserLogin(int userID, string name,int avatarId,int platformType)
    {
        if (!DroneSettings.isMainPilot)
        {
            StartCoroutine(LoadLastRace());
        }
    }

    IEnumerator LoadLastRace()
    {
        // The passcode and missionId are joined into one query argument for the LastRace endpoint.
        WWW myWWW = new WWW(DroneSettings.GetUrl("LastRace", DroneSettings.passcodeStr + "&missionId="+ DroneSettings.missionData.missionId));
       
        yield return myWWW;
        //Clean up
        foreach (Transform child in listParent)
        {
            Destroy(child.gameObject);
        }


        if (string.IsNullOrEmpty(myWWW.error))
        {
            JSONObject resultData = new JSONObject(myWWW.text);
            // Rows are built only when success is 1; a request error or any other value leaves the
            // list empty.
            if (resultData["success"].n == 1)
            {
                for (int i = 0; i < resultData["info"].Count; i++)
                {
                    GameObject item = Instantiate(LastRaceItemPrefab);
                    LastRaceItem lastRaceItem = item.GetComponent<LastRaceItem>();
                    int duration = (int)resultData["info"][i]["duration"].n;
                    // Duration in seconds is shown as minutes and two-digit seconds, e.g. 125
                    // becomes 2:05; rank is the row position starting at 1.
                    int minutes = duration / 60;
                    int seconds = duration % 60;
                    lastRaceItem.time.text = string.Format("{0:0}:{1:00}", minutes, seconds);
                    lastRaceItem.rank.text = "" + (i + 1);
                    lastRaceItem.nickName.text = resultData["info"][i]["pilotName"].str;
                    lastRaceItem.rings.text = "" + resultData["info"][i]["ringsCollected"].n;
                    // Passing false keeps the prefab's local layout instead of preserving its
                    // world position.
                    item.transform.SetParent(listParent, false);
                }
            }
            
        }
        myWWW.Dispose();
    }
}
