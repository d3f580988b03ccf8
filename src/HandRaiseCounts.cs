/*
 * Shows four room counts from each "cockpitSeatsCount" message: crew, observers, unmuted voices
 * and raised hands. It listens from Start until the object is destroyed.
 */
using Network;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine;

public class HandRaiseCounts : MonoBehaviour
{
    [SerializeField]
    private TMP_Text crewCountText;

    [SerializeField]
    private TMP_Text observerCountText;

    [SerializeField]
    private TMP_Text activeVoiceCountText;

    [SerializeField]
    private TMP_Text handRaiseCountText;

    void Start()
    {
        NetworkManager.Instance.AddMessageListener("cockpitSeatsCount", OnCockpitSeatsUpdate);
    }

    void OnDestroy()
    {
        NetworkManager.Instance.RemoveMessageListener("cockpitSeatsCount", OnCockpitSeatsUpdate);
    }

    void OnCockpitSeatsUpdate(BaseEvent evt)
    {

        ISFSObject data = (SFSObject)evt.Params["data"];

        int privateCrewCnt = 0;

        // privateCrewCnt is optional and is added to crewCnt. For example, crewCnt 3 with
        // privateCrewCnt 2 shows 5, and crewCnt 3 without it shows 3.
        if (data.ContainsKey("privateCrewCnt"))
        {
            privateCrewCnt = data.GetInt("privateCrewCnt");
        }

        crewCountText.text = (data.GetInt("crewCnt") + privateCrewCnt).ToString();
        observerCountText.text = data.GetInt("observerCnt").ToString();
        activeVoiceCountText.text = data.GetInt("unmutedCnt").ToString();
        handRaiseCountText.text = data.GetInt("handRaiseCnt").ToString();
    }



}
