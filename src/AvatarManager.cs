/*
 * Creates, places and removes avatar objects for remote crew members sitting in a left or right
 * seat. Awake registers for "crewseatupdate" messages. OnCrewSeatUpdate stores the seat holder's
 * name and id in DroneSettings, informs SmartfoxManager, then calls AddRemoteUser, or
 * RemoveRemoteUser when the seat is "0". remoteUsers and remoteAvatars are both keyed by the
 * network user id. Each AvatarUser's OnDataUpdate event leads to UpdateAvatarData, which pushes
 * pose data onto the matching avatar. UpdateLocalCustomAvatar separately builds an avatar for the
 * local user in 2D or custom-window mode.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Mapbox.Json;

public class AvatarManager : MonoBehaviour {
    public static AvatarManager Instance;
    [SerializeField]
    GameObject avatarRoot;
    /// <summary>
    /// The three prefabs map to avatar ids 0, 1 and 2 in both switch statements; any other id
    /// instantiates nothing.
    /// </summary>
    public CustomAvatar remoteCustomAvatarPrefab;
    public CustomAvatar remoteCustomAvatarPrefab2;
    public CustomAvatar remoteCustomAvatarPrefab3;
    /// <summary>
    /// Static reference to the avatar last placed in the left seat by the two-seat layout code in
    /// AddRemoteUser.
    /// </summary>
    public static CustomAvatar leftCustomAvatar;
    /// <summary>
    /// Starting with an empty delegate lets AddRemoteUser invoke these events without a null check
    /// when no one subscribed.
    /// </summary>
    public event Action leftUserAdded = delegate { };
    public event Action rightUserAdded = delegate { };
    

    /// <summary>
    /// Holds one AvatarUser per remote user id; AddRemoteUser reuses an entry when the id is
    /// already present.
    /// </summary>
    protected Dictionary<int, AvatarUser> remoteUsers = new Dictionary<int, AvatarUser>();
    protected Dictionary<int, CustomAvatar> remoteAvatars = new Dictionary<int, CustomAvatar>();
    CustomAvatar localCustomAvatar;
    /// <summary>
    /// Set by AddRemoteUser according to isLeft and cleared by RemoveRemoteUser for the same side.
    /// </summary>
    public AvatarUser leftUser, rightUser;
    /// <summary>
    /// Read by UpdateLocalCustomAvatar: "0" removes the local avatar, "LEFT" places it on the left,
    /// and any other value places it on the right.
    /// </summary>
    public string avatarSeat = "";
    private void Awake() {
        Instance = this;
        Network.NetworkManager.Instance.AddMessageListener("crewseatupdate", OnCrewSeatUpdate);
        
    }

    /// <summary>
    /// Handles seat-change messages. Seat "0" means the user left. For "0", the stored seat ids
    /// decide which pilot name to blank; for example, if leftSeatPilotId is 7 and user 7 leaves,
    /// leftPilotName becomes "". The stored ids themselves stay unchanged.
    /// </summary>
    void OnCrewSeatUpdate(BaseEvent evt) {
        SFSObject data = (SFSObject) evt.Params["data"];
        string seat = data.GetUtfString("seat");
        int sfsId = data.GetInt("sId");
        int avatarID = data.GetInt("avatarId");
        string name = data.GetUtfString("name");
        
        // The user is removed first, whichever seat they held; a user matching neither stored id
        // is removed without a SmartfoxManager update.
        if(seat == "0") {
            Instance.RemoveRemoteUser(sfsId);
            
            if( DroneSettings.leftSeatPilotId == sfsId) {
                DroneSettings.leftPilotName = "";
                SmartfoxManager.instance.LeftUserUpdate(sfsId, "", avatarID, DroneSettings.platformType);
            }
            else if(DroneSettings.rightSeatPilotId == sfsId) {
                DroneSettings.rightpilotName = "";
                SmartfoxManager.instance.RightUserUpdate(sfsId, "", avatarID, DroneSettings.platformType);
            }
        }
        else {
            // Seat values other than "0", "LEFT" and "RIGHT" are ignored.
            if(seat == "LEFT") {
                DroneSettings.leftPilotName = name;
                DroneSettings.leftSeatPilotId = sfsId;
                SmartfoxManager.instance.LeftUserUpdate(sfsId, name, avatarID, DroneSettings.platformType);
                AddRemoteUser(sfsId, avatarID, true, DroneSettings.platformType);
            }
            else if(seat == "RIGHT") {
                DroneSettings.rightpilotName = name;
                DroneSettings.rightSeatPilotId = sfsId;
                SmartfoxManager.instance.RightUserUpdate(sfsId, name, avatarID, DroneSettings.platformType);
                AddRemoteUser(sfsId, avatarID, false, DroneSettings.platformType); 
            }
        }
       
    }

    /// <summary>
    /// Any existing local avatar is destroyed before a new one is built, so at most one exists. The
    /// left seat sits at x 0 and any other seat at x 0.72, with the same height and depth as remote
    /// avatars in the non-AR two-seat layout.
    /// </summary>
    public void UpdateLocalCustomAvatar() {
        if(DroneSettings.is2d || DroneSettings.customWindowAvatars) {
            if(avatarSeat == "0") {
                if(localCustomAvatar != null) {
                        GameObject.Destroy(localCustomAvatar.gameObject);
                }
                localCustomAvatar =  null;
                return;
            }
            if(localCustomAvatar != null) {
                GameObject.Destroy(localCustomAvatar.gameObject);
            }
            localCustomAvatar =  null;
            int avatarID = DroneSettings.AvatarId;
            Debug.Log("AddLocalCustomAvatar" + avatarID);
            switch(avatarID) {
                case 0:
                    localCustomAvatar = GameObject.Instantiate(remoteCustomAvatarPrefab);
                    break;
                case 1:
                    localCustomAvatar = GameObject.Instantiate(remoteCustomAvatarPrefab2);
                    break;
                case 2:
                    localCustomAvatar = GameObject.Instantiate(remoteCustomAvatarPrefab3);
                    break;
            }
            localCustomAvatar.transform.SetParent(avatarRoot.transform, false);
            if(avatarSeat == "LEFT"){
                localCustomAvatar.transform.localPosition = new Vector3(0f, 0.43f, -0.302f);
            }
            else {
                localCustomAvatar.transform.localPosition = new Vector3(0.72f, 0.43f, -0.302f);
            }
                       
        }
    }

    /// <summary>
    /// Does nothing outside a room. When the user already exists, the stored AvatarUser keeps its
    /// original avatarID, but the prefab still follows the avatarID argument. The old avatar object
    /// is destroyed before its replacement is made. The data handler is attached only for new
    /// users, so repeated seat messages don't stack handlers.
    /// </summary>
    public void AddRemoteUser(int userID, int avatarID, bool isLeft, int platformType) {
        Debug.Log("remote id " + userID + " " + avatarID);
        if(SmartfoxManager.instance.myRoom == null) {
            return;
        }
        AvatarUser remoteUser = GetRemoteUser(userID);
        bool userAvater = false;
        if(remoteUser == null) {
            remoteUser = new AvatarUser();
            remoteUser.avatarID = avatarID;
        }
        else {
            userAvater = true;
        }
        remoteUser.remoteUserID = userID;
        
        remoteUser.isLeft = isLeft;
        Debug.Log("remote userid  " + remoteUser.remoteUserID);
        if(remoteAvatars.ContainsKey(remoteUser.remoteUserID) && remoteAvatars[remoteUser.remoteUserID] != null) {
            GameObject.Destroy(remoteAvatars[remoteUser.remoteUserID].gameObject);
        }
        switch(avatarID) {
                case 0:
                    remoteAvatars[remoteUser.remoteUserID] = GameObject.Instantiate(remoteCustomAvatarPrefab);
                    break;
                case 1:
                    remoteAvatars[remoteUser.remoteUserID] = GameObject.Instantiate(remoteCustomAvatarPrefab2);
                    break;
                case 2:
                    remoteAvatars[remoteUser.remoteUserID] = GameObject.Instantiate(remoteCustomAvatarPrefab3);
                    break;
        }
        
        if(!userAvater) {
            remoteUsers.Add(userID, remoteUser);
            remoteUser.OnDataUpdate += UpdateAvatarData;
        }
        
        remoteAvatars[remoteUser.remoteUserID].transform.SetParent(avatarRoot.transform, false);
        // Seats are laid out only in two-seat mode; otherwise the avatar stays at the avatarRoot
        // origin. AR mode uses x ±0.72 at floor height and skips platformType 2. Other modes use x
        // 0 or 0.72, raised 0.43 and moved back 0.302.
        if(DroneSettings.twoseat) {
            if(XRManager.xrType == XRType.AR) {
                if(platformType != 2) {
                    if(isLeft){
                        remoteAvatars[remoteUser.remoteUserID].transform.localPosition = new Vector3(-0.72f, 0f, 0);
                        leftCustomAvatar = remoteAvatars[remoteUser.remoteUserID];
                    }
                    else {
                        remoteAvatars[remoteUser.remoteUserID].transform.localPosition = new Vector3(0.72f, 0f, 0f);
                    }
                }
                
            }
            else {
                if(isLeft) {
                    remoteAvatars[remoteUser.remoteUserID].transform.localPosition = new Vector3(0f, 0.43f, -0.302f);
                    leftCustomAvatar = remoteAvatars[remoteUser.remoteUserID];
                }
                else {
                    remoteAvatars[remoteUser.remoteUserID].transform.localPosition = new Vector3(0.72f, 0.43f, -0.302f);
                }
            }
        }
        
        // The avatar is set inactive here, and then the added event fires for the seat side the
        // user took.
        remoteAvatars[remoteUser.remoteUserID].SetActive(false);
        if(isLeft) {
            leftUser = remoteUser;
            leftUserAdded();
        }
        else {
            rightUser = remoteUser;
            rightUserAdded();
        }
        
    }

    /// <summary>
    /// Handler for AvatarUser.OnDataUpdate. The second argument is true only when the XR type is
    /// AR.
    /// </summary>
    void UpdateAvatarData(AvatarUser user) {
        if(remoteAvatars.ContainsKey(user.remoteUserID)) {
            remoteAvatars[user.remoteUserID].SetAvatarData(user.data, XRManager.xrType == XRType.AR);
        }
    }
    /// <summary>
    /// The new AvatarUser is only a placeholder that TryGetValue overwrites; unknown ids do
    /// nothing. The steps run in this order: destroy the avatar, raise the user's exit event, clear
    /// that seat's reference, then drop the entry.
    /// </summary>
    public void RemoveRemoteUser(int userID) {
        AvatarUser remoteUser = new AvatarUser();
        if(remoteUsers.TryGetValue(userID, out remoteUser)) {
            if(remoteAvatars.ContainsKey(userID)) {
                GameObject.Destroy(remoteAvatars[userID].gameObject);
                remoteAvatars.Remove(userID);
            }
            remoteUser.UserExit();
            if(remoteUser.isLeft) {
                leftUser = null;
            }
            else {
                rightUser = null;
            }
            remoteUsers.Remove(userID);
        }
    }
    public void SetRemoteAvatarActive(bool active) {
        avatarRoot.SetActive(active);
    }
    public void RemoveAllRemoteUsers() {
        // Keys are copied first because RemoveRemoteUser removes entries from remoteUsers, and
        // changing a Dictionary while enumerating it throws.
        List<int> keys = new List<int>();
        foreach (KeyValuePair<int, AvatarUser> pair in remoteUsers) {
           keys.Add(pair.Key);
        }
        foreach(int key in keys) {
            RemoveRemoteUser(key);
        }
        
    }

    /// <summary>
    /// Returns null for an unknown id; the AvatarUser created first is discarded by TryGetValue.
    /// </summary>
    public AvatarUser GetRemoteUser(int userID) {
        AvatarUser remoteUser = new AvatarUser();
        if(remoteUsers.TryGetValue(userID, out remoteUser)) {
            return remoteUser;
        }
        return null;
    }
    public void DisableLocal() { 
    }
}
