// Hand raising and crew seats. The seat announcement for one user (message "cockpitSeatUpdate" {availableSeat, sId}, public
// or as an extension response) reaches onCockpitSeatUpdate in that user's client only. The seat list ("cockpitSeatsList"
// {seats: [{code, name, pilotType, hand, mic}]}) keeps one HandRaiseItem row per seat; a row's mic button allows or forbids
// that user's voice (CrewVoice with the user's passcode).
using System;
using System.Collections.Generic;
using System.Linq;
using Network;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using UnityEngine;

public class HandRaiseController : MonoBehaviour
{
    public static bool isPilotCockpit;
    public static event Action<ISFSObject> onCockpitSeatUpdate = delegate { };

    [SerializeField] HandRaiseItem itemPrefab;
    [SerializeField] Transform listParent;
    readonly Dictionary<string, HandRaiseItem> items = new Dictionary<string, HandRaiseItem>();
    int version;

    static HandRaiseController()
    {
        NetworkManager.Instance.AddMessageListener("cockpitSeatUpdate", OnCockpitSeatMessage);
    }

    static void OnCockpitSeatMessage(BaseEvent evt)
    {
        ISFSObject data = (ISFSObject)evt.Params["data"];
        if (data.GetInt("sId") == SmartfoxManager.instance.myID)
        {
            onCockpitSeatUpdate(data);
        }
    }

    void Start()
    {
        NetworkManager.Instance.AddMessageListener("cockpitSeatsList", OnSeatsList);
    }

    void OnDestroy()
    {
        NetworkManager.Instance.RemoveMessageListener("cockpitSeatsList", OnSeatsList);
    }

    // Rows are kept by passcode; those missing from the latest list (an older versionCount) are removed.
    void OnSeatsList(BaseEvent evt)
    {
        ISFSArray seats = ((ISFSObject)evt.Params["data"]).GetSFSArray("seats");
        version++;
        for (int i = 0; i < seats.Count; i++)
        {
            ISFSObject seat = seats.GetSFSObject(i);
            string code = seat.GetUtfString("code");
            if (!items.TryGetValue(code, out HandRaiseItem item))
            {
                item = items[code] = Instantiate(itemPrefab, listParent);
                item.micButton.onClick.AddListener(() =>
                {
                    item.isMicEnabled = !item.isMicEnabled;
                    item.UpdateMic();
                    ISFSObject voice = new SFSObject();
                    voice.PutUtfString("code", code);
                    voice.PutBool("enabled", item.isMicEnabled);
                    NetworkManager.Instance.SendPublicMessage("CrewVoice", voice);
                });
            }
            item.versionCount = version;
            item.SerialNumberText.text = (i + 1).ToString();
            item.nameText.text = seat.GetUtfString("name");
            item.SetPilotType(seat.GetUtfString("pilotType"));
            item.SetHandActive(seat.GetBool("hand"));
            item.isMicEnabled = seat.GetBool("mic");
            item.UpdateMic();
        }
        foreach (string gone in items.Where(p => p.Value.versionCount != version).Select(p => p.Key).ToList())
        {
            Destroy(items[gone].gameObject);
            items.Remove(gone);
        }
    }

    public static void UserModeUpdate()
    {
        var sfs = SmartfoxManager.instance.sfs;
        if (sfs == null || sfs.MySelf == null)
            return;
        UserVariable current = sfs.MySelf.GetVariable("us");
        ISFSObject us = current != null ? current.GetSFSObjectValue() : new SFSObject();
        us.PutBool("ob", DroneSettings.isObserver);
        us.PutBool("isLeft", DroneSettings.seatPlace == SeatPlace.LEFT);
        sfs.MySelf.SetVariable(new SFSUserVariable("us", us));
        sfs.Send(new SetUserVariablesRequest(sfs.MySelf.GetVariables()));
    }
}
