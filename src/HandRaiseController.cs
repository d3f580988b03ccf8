using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;

public static class HandRaiseController
{
    public static bool isPilotCockpit;
    public static event Action<ISFSObject> onCockpitSeatUpdate = delegate { };

    static HandRaiseController()
    {
        Network.NetworkManager.Instance.AddMessageListener("cockpitSeatUpdate", OnCockpitSeatMessage);
    }

    static void OnCockpitSeatMessage(BaseEvent evt)
    {
        onCockpitSeatUpdate((ISFSObject)evt.Params["data"]);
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
