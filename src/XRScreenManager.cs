/*
 * Keeps a floating screen's position and scale in sync across networked users through a lazily
 * created single instance. Local changes store the value and broadcast all four floats under the
 * xrscreen message, while messages from other users overwrite the fields and raise dataUpdated.
 * When a user enters, the main pilot resends the state so newcomers catch up.
 */
using System;
using Network;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

//this class (singleton) will handle syncing the position of the floating screen and video size 
public class XRScreenManager
{
    private static XRScreenManager _instance;
    public static XRScreenManager Instance{
        get {
            // The constructor runs on first access, so the network listener and user-enter hook
            // exist only once something reads Instance.
            if (_instance == null){
                _instance = new XRScreenManager();
            } 
            return _instance;
        }
    }

    public Vector3 position = new Vector3(0,0,1f);
    public float scale = 1;

    /// <summary>
    /// Starts with an empty delegate so it can be invoked without a null check.
    /// </summary>
    public event Action dataUpdated = delegate {  };

    private XRScreenManager(){
        NetworkManager.Instance.AddMessageListener("xrscreen", OnDataUpdate);

        SmartfoxManager.OnUserEnter += (User user) => {
            if (DroneSettings.isMainPilot){
                SendScreenData();
            }
        }; 
    }

    public void UpdatePosition(Vector3 position){
        this.position = position;
        SendScreenData();
    }
    public void UpdateScale(float scale){
        this.scale = scale;
        SendScreenData();
    }

    public void SendScreenData(){
        ISFSObject data = new SFSObject();
        data.PutFloat("x", this.position.x);
        data.PutFloat("y", this.position.y);
        data.PutFloat("z", this.position.z);    
        data.PutFloat("s", this.scale);

        NetworkManager.Instance.SendPublicMessage("xrscreen", data);
    }

    public void OnDataUpdate(BaseEvent evt){
        // The sender's own broadcast is ignored so it never overwrites local state.
        if (((User)evt.Params["sender"]).IsItMe) return;

        ISFSObject data = (SFSObject)evt.Params["data"];
        this.position.x = data.GetFloat("x");  
        this.position.y = data.GetFloat("y");
        this.position.z = data.GetFloat("z");
        this.scale = data.GetFloat("s");

        this.dataUpdated();
    } 
}
