/*
 * Sends drone, camera, AR-marker and mission commands to the other clients in the current
 * SmartFoxServer room as public messages, and turns received public messages back into calls and
 * events. Each Send method packs its values into an SFSObject under short keys and sends it with a
 * command name as the message text. Each receiving method reads evt.Params["data"] with the same
 * keys and either calls ARMarkerManager or WarningMessages directly or raises a static event for
 * other code to handle. A sender and its receiver must agree on the command name, the keys and the
 * value types, so a change to one side has to be made on the other. A few receivers store the
 * payload in a static field before raising an argument-less event, so subscribers read that field.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using SFSOBJ = Sfs2X.Entities.Data.SFSObject;
using SFSARR = Sfs2X.Entities.Data.SFSArray;

using Sfs2X.Util;


public class SmartfoxPublicMessages
{

    #region AR objects

    /// <summary>
    /// Packs a marker into the wire format shared by AddMarker, AddMarkerRequest and each entry of
    /// the AllMarkers array. Longitude goes under "lon", unlike the "lng" key used by the auto-fly
    /// and reference-point messages.
    /// </summary>
    static ISFSObject MarkerToSFSO(ARMarker marker)
    {
        ISFSObject sfso = new SFSObject();
        sfso.PutInt("id", marker.id);
        sfso.PutUtfString("name", marker.placeName);
        sfso.PutDouble("lon", marker.longitude);
        sfso.PutDouble("lat", marker.latitude);
        sfso.PutFloat("px", marker.position.x);
        sfso.PutFloat("py", marker.position.y);
        sfso.PutFloat("pz", marker.position.z);
        sfso.PutInt("type", marker.type);
        sfso.PutInt("sid", marker.sfsId);
        return sfso;
    }

    /// <summary>
    /// Rebuilds a marker from the keys MarkerToSFSO writes, reading back id, name, lon, lat, type
    /// and sid. The GetInt and GetDouble calls must match the Put types used when packing, or the
    /// values will not come back.
    /// </summary>
    static ARMarker SFSOToMarker(ISFSObject sfso)
    {
        return new ARMarker()
        {
            id = sfso.GetInt("id"),
            placeName = sfso.GetUtfString("name"),
            longitude = sfso.GetDouble("lon"),
            latitude = sfso.GetDouble("lat"),
            type = sfso.GetInt("type"),
            sfsId = sfso.GetInt("sid"),
        };

    }

    /// <summary>
    /// Broadcasts a new marker to the room, with the command text "AddMarker". When there is no
    /// current room the call returns without sending and gives the caller no signal.
    /// </summary>
    public void SendAddARObject(ARMarker marker){
        
        if (SmartfoxManager.instance.myRoom == null)
        {
            return;//handle better
        }
        
        ISFSObject data = MarkerToSFSO(marker);


        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("AddMarker", data));
    }

    /// <summary>
    /// Adds a marker that another client created. Public messages also come back to their sender,
    /// so the sender check stops this client from adding its own marker a second time.
    /// </summary>
    public void OnAddObject(BaseEvent evt){

        User sender = (User) evt.Params["sender"];
        if (sender.Id == SmartfoxManager.instance.sfs.MySelf.Id)
        {
            return;
        }
        
        // The cast assumes the payload is always an SFSObject.
        ISFSObject sfso = (SFSObject)evt.Params["data"];
        ARMarkerManager.Instance.AddMarkerRemote(SFSOToMarker(sfso));
    }

    /// <summary>
    /// Only the marker id goes on the wire. Receivers find the marker by that id alone.
    /// </summary>
    public void SendRemoveARObject(int markerId){
        if (SmartfoxManager.instance.myRoom == null)
        {
            return;//handle better
        }
        
        ISFSObject data = new SFSObject();
            data.PutInt("id", markerId);


        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("RemoveMarker", data));
    }

    /// <summary>
    /// Unlike OnAddObject, there is no sender check here, so this client also handles the echo of
    /// its own RemoveMarker message.
    /// </summary>
    public void OnRemoveObject(BaseEvent evt){
        ISFSObject sfso = (SFSObject)evt.Params["data"];
        int markerId = sfso.GetInt("id");
        ARMarkerManager.Instance.RemoveMarkerRemote(markerId);
    }

    /// <summary>
    /// Sends a payload-free "MarkersRequest". Unlike the other marker senders, it has no room
    /// check.
    /// </summary>
    public void SendAllARObjectsRequest(){
        SmartfoxManager.instance.sfs.Send( new PublicMessageRequest( "MarkersRequest" ) );
    }

    public void OnAllARObjectsRequest(BaseEvent evt){

    }

    /// <summary>
    /// Sends every local marker as one "AllMarkers" message, with the shape { markers: [marker,
    /// ...] }. An empty dictionary sends nothing, so this method never produces the empty-array
    /// case that OnAllMarkers treats as "clear all".
    /// </summary>
    public void sendAllMakers(){
        
        if(ARMarkerManager.Instance.MakerDictionary.Count == 0){
            return;
        }


        ISFSArray markerSFSOlist = new SFSArray();

        foreach (ARMarker marker in ARMarkerManager.Instance.MakerDictionary.Values)
        {

            markerSFSOlist.AddSFSObject(MarkerToSFSO(marker));
            
        }
                ISFSObject sendMarkerSFSO = new SFSObject();
        sendMarkerSFSO.PutSFSArray("markers", markerSFSOlist);
        SmartfoxManager.instance.sfs.Send( new PublicMessageRequest( "AllMarkers", sendMarkerSFSO ) );
    }
    /// <summary>
    /// Merges a full marker list sent by another client into the local list.
    /// </summary>
    public void OnAllMarkers(BaseEvent evt){

        User sender = (User) evt.Params["sender"];

        
        if (sender.Id == SmartfoxManager.instance.sfs.MySelf.Id)
        {
            return; //do not handle if from myself
        }


        
        ISFSObject data = (SFSObject)evt.Params["data"];
        ISFSArray sfsoAll = data.GetSFSArray("markers");
        
    
        // A missing "markers" key gives null, and nothing changes. An empty array removes every
        // local marker. A non-empty array adds each entry through AddMarkerRemote without clearing
        // first, so markers that exist only locally are kept. For example, with 3 local markers
        // and 2 received, the final count depends on how AddMarkerRemote handles ids that are
        // already present.
        if(sfsoAll != null){
            if(sfsoAll.Size()==0){
                ARMarkerManager.Instance.RemoveAllmarkers();
                
            }
            for (int i = 0; i < sfsoAll.Size(); i++)
            {
                ISFSObject sfso = sfsoAll.GetSFSObject(i);
                ARMarkerManager.Instance.AddMarkerRemote(SFSOToMarker(sfso));
            } 
        }
    }

    /// <summary>
    /// Uses the same payload as SendAddARObject, but with the command "AddMarkerRequest". It asks
    /// the main pilot to add the marker instead of adding it on every client.
    /// </summary>
    public void SendAddRequest(ARMarker marker){
        
        if (SmartfoxManager.instance.myRoom == null)
        {
            return;//handle better
        }
        
        ISFSObject data = MarkerToSFSO(marker);


        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("AddMarkerRequest", data));

    }

    /// <summary>
    /// Only the client with DroneSettings.isMainPilot set acts on the request; every other client
    /// ignores it. There is no sender check, so a main pilot also receives its own request.
    /// </summary>
    public void OnAddRequest(BaseEvent evt){
        if(DroneSettings.isMainPilot ){
           ISFSObject sfso = (SFSObject)evt.Params["data"];
            ARMarkerManager.Instance.AddMarkerRemoteRequest(SFSOToMarker(sfso)); 
        }
    }

    /// <summary>
    /// This is the request form of SendRemoveARObject. Unlike that method, it sends even when there
    /// is no current room.
    /// </summary>
    public void SendRemoveRequest(int markerId){
        ISFSObject data = new SFSObject();
            data.PutInt("id", markerId);


        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("RemoveMarkerRequest", data));
    }

    /// <summary>
    /// The main pilot removes the marker through RemoveMarker, not RemoveMarkerRemote. The two
    /// paths may differ in whether the removal is passed on to other clients.
    /// </summary>
    public void OnRemoveRequest(BaseEvent evt){
        if (DroneSettings.isMainPilot)
        {
            ISFSObject sfso = (SFSObject)evt.Params["data"];
            int markerId = sfso.GetInt("id");
            ARMarkerManager.Instance.RemoveMarker(markerId);
        }
    }

    public void SendARMarkerSelected(int markerId, bool isFixed){
        ISFSObject dt = new SFSObject();
        dt.PutInt("id", markerId);
        dt.PutBool("isFixed", isFixed);
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("MarkerSelect", dt));
    }

    /// <summary>
    /// "isFixed" is optional on receipt and counts as false when the key is missing, so a sender
    /// that leaves it out still works.
    /// </summary>
    public void OnARMarkerSelected(BaseEvent evt){
        
        ISFSObject dt = (SFSObject)evt.Params["data"];
        bool isFixed = false;
        if (dt.ContainsKey("isFixed"))
        {
            isFixed = dt.GetBool("isFixed");
        }
        ARMarkerManager.Instance.ItemSelectedRemote(dt.GetInt("id"), isFixed);
    }





    #endregion



    #region AUTOFLY

    /// <summary>
    /// Reports the auto-fly state to subscribers: 1 when started, 2 when the destination is
    /// reached, 0 when cancelled. Every event here starts with an empty delegate, so raising it
    /// with no subscribers does not throw.
    /// </summary>
    public static event Action<int> OnAutoFlyStatus = delegate {};

    /// <summary>
    /// Sends a flight destination as "dest_points". The marker type is collapsed to two values:
    /// type 2 becomes 0, and every other type becomes 1 and also carries "uId" from sfsId. For
    /// example, a marker of type 2 sends only lng, lat and type 0, while a marker of type 3 with
    /// sfsId 7 sends type 1 and uId 7.
    /// </summary>
    public void SendAutoFly(ARMarker makrker){
        ISFSObject dt = new SFSObject();
        dt.PutDouble("lng", makrker.longitude);
        dt.PutDouble("lat", makrker.latitude);
        int type = makrker.type == 2 ? 0: 1;
        dt.PutInt("type", type);
        if(type == 1){
            dt.PutInt("uId",makrker.sfsId);
        }
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("dest_points", dt));
    }

    public void SendAutoFlyCancel(){
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("dest_cancel"));
    }

    /// <summary>
    /// These three handlers do not read a payload. The command that arrived is itself the status.
    /// </summary>
    public void AutoFlyDestinationReached(BaseEvent evt){
        OnAutoFlyStatus(2);
        WarningMessages.Instance?.AddMessage(DroneMessage.AutoFlyDestReached);
    }

    public void OnAutoFlyOnStart(BaseEvent evt){
        OnAutoFlyStatus(1);
        WarningMessages.Instance?.AddMessage(DroneMessage.AutoFlyStart);
        
    }

    public void OnAutoFlyCancel(BaseEvent evt){
        OnAutoFlyStatus(0);
        WarningMessages.Instance?.AddMessage(DroneMessage.AutoFlyStop);
    }

    /// <summary>
    /// Shares this client's position as "gps_lla" with type 1 and the local user's id as "uId".
    /// Sending is skipped when there is no current room. The float altitude is widened to a double
    /// on the wire.
    /// </summary>
    public void sendgpspoints(double latitude, double longitude, float alt, double angle){

        if(SmartfoxManager.instance.myRoom != null){
            ISFSObject dt = new SFSObject();
            dt.PutUtfString("name" , DroneSettings.pilotName);
            dt.PutDouble("lat",latitude);
            dt.PutDouble("lng",longitude);
            dt.PutInt("uId", SmartfoxManager.instance.sfs.MySelf.Id);
            dt.PutInt("type",1);
            dt.PutDouble("alt",alt);
            
            SmartfoxManager.instance.sfs.Send( new PublicMessageRequest( "gps_lla", dt ) );
        }
        
    }

    #endregion

    #region  RadiXD

    /// <summary>
    /// Carries the integer "cradius" value from a received radius message to subscribers.
    /// </summary>
    public static event Action<int> OnRadiusUpdate = delegate {};

    public void RecevieRadiusUpdate(BaseEvent evt){
        ISFSObject dt = (SFSObject)evt.Params["data"];
        int radius = dt.GetInt("cradius");
        OnRadiusUpdate(radius);
    }

    #endregion 

    #region  CameraControll
    public static event Action OnCaptureImage = delegate {  };

    
    /// <summary>
    /// Raised with true only when the status "s" is 1. Status 0 and the error status -1 both raise
    /// false.
    /// </summary>
    public static event Action<bool> OnCaptureMulti = delegate { };
    /// <summary>
    /// The message is sent without a payload. The resulting on/off state comes back through
    /// OnShootPhotoMulti.
    /// </summary>
    public void SendShootPhotoMulti(bool enable){
        SmartfoxManager.instance.sfs.Send( new PublicMessageRequest( "camera_interval_shoot" ) );
    }

    /// <summary>
    /// Status codes: 1 means interval shooting started, 0 means stopped, -1 means an error. The
    /// event fires before the warning, and any other value fires the event with false and shows no
    /// message.
    /// </summary>
    public void OnShootPhotoMulti(BaseEvent evt){
        ISFSObject da = (SFSObject)evt.Params["data"];
        int capture = da.GetInt("s");
        OnCaptureMulti(capture == 1);

        if(capture == -1){
            WarningMessages.Instance?.AddMessage(DroneMessage.CapturePhotoError);
        }

        if(capture == 1){
            WarningMessages.Instance?.AddMessage(DroneMessage.CaputurePhotoMulti);
            return;
        }  
        if(capture == 0){
            WarningMessages.Instance?.AddMessage(DroneMessage.CaputurePhotoMultiStop);
            return;
        } 
        
    } 

    /// <summary>
    /// Only status -1 shows a warning (no media card). Other status values are read and ignored.
    /// </summary>
    public void media_card(BaseEvent evt){
        ISFSObject da = (SFSObject)evt.Params["data"];
        int capture = da.GetInt("s");
       

        if(capture == -1){
            WarningMessages.Instance?.AddMessage(DroneMessage.NoMediaCard);
        }

        
    }

    public void SendShootPhoto(){
        SmartfoxManager.instance.sfs.Send( new PublicMessageRequest( "shoot_photo" ) );
    }
    
    /// <summary>
    /// The payload is not read: the arrival of "shoot_photo" alone counts as a captured photo.
    /// </summary>
    public void OnShootPhoto(BaseEvent evt){
        OnCaptureImage();
        WarningMessages.Instance?.AddMessage(DroneMessage.CaputurePhoto);
    }
    #endregion
    #region Record
    public void SendRecordVideo(){
        SmartfoxManager.instance.sfs.Send( new PublicMessageRequest( "record_video" ) );
    }
    public void SendPanorama(){
        SmartfoxManager.instance.sfs.Send( new PublicMessageRequest( "panorama" ) );
    }
    public static event Action<int> OnRecordingVideo = delegate { };

    /// <summary>
    /// Status codes: 1 means recording started, 0 means stopped, -1 means starting failed, -2 means
    /// stopping failed. Any other value shows no message, but the raw status is still passed to
    /// OnRecordingVideo after the switch.
    /// </summary>
    public void OnRecordVideoStatus(BaseEvent evt){
        ISFSObject da = (SFSObject)evt.Params["data"];
        int status = da.GetInt("s");

        switch(status){
            case 0: 
            WarningMessages.Instance?.AddMessage(DroneMessage.RecardingVideoStopped);
            break;
            case 1: 
            WarningMessages.Instance?.AddMessage(DroneMessage.RecardingVideoStared);
            break;
            case -1: 
            WarningMessages.Instance?.AddMessage(DroneMessage.RecardingVideoStartError);
            break;
            case -2: 
            WarningMessages.Instance?.AddMessage(DroneMessage.RecardingVideoStopError);
            break;
        }
        
        OnRecordingVideo(status);
    }

    /// <summary>
    /// The payload-free "scan" command goes out from SendStartScan. Start and stop come back as
    /// separate handlers that raise this event with true and false.
    /// </summary>
    public static event Action<bool> OnScan = delegate {  };

    public void SendStartScan(){
        SmartfoxManager.instance.sfs.Send( new PublicMessageRequest( "scan" ) );
    }

    public void OnStartScan(BaseEvent evt){
        OnScan(true);
        WarningMessages.Instance?.AddMessage(DroneMessage.ScanStarted);
    }

    public void OnStopScan(BaseEvent evt){
        OnScan(false);
        WarningMessages.Instance?.AddMessage(DroneMessage.ScanStopped);
    }

    /// <summary>
    /// Uses the keys "lng" and "lat", which OnRefPointSet reads back when the reference point is
    /// confirmed.
    /// </summary>
    public void SendRefPoint(double longitude, double latitude) {
        var dt = new SFSObject();
        dt.PutDouble("lng", longitude);
        dt.PutDouble("lat", latitude);
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("refPoint", dt));
    }

    /// <summary>
    /// The arguments are (isSet, longitude, latitude). On removal it is raised with (false, 0, 0),
    /// so subscribers should ignore the coordinates when isSet is false.
    /// </summary>
    public static event Action<bool,double,double> OnRefPointSeted = delegate {};

    public void SendRefPointRemoved() {
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("refPointRemoved"));
    }

    public void OnRefPointRemoved(BaseEvent evt){
        WarningMessages.Instance?.AddMessage(DroneMessage.ReferencePointRemoved);
        OnRefPointSeted(false,0,0);
    }
    /// <summary>
    /// The warning is queued before the payload is read, and the event is raised with longitude
    /// first, matching the parameter order of SendRefPoint.
    /// </summary>
    public void OnRefPointSet(BaseEvent evt){
        WarningMessages.Instance?.AddMessage(DroneMessage.ReferencePointSet);
        ISFSObject dt = (SFSObject)evt.Params["data"];
        double lng = dt.GetDouble("lng");
        double lat = dt.GetDouble("lat");
        OnRefPointSeted(true,lng,lat);
    }

    /// <summary>
    /// Turns a mission-load status into a message and a scan-button state. Status 0 (loading)
    /// disables the button, 1 (loaded) enables it and -1 (error) disables it. Any other status
    /// changes nothing.
    /// </summary>
    public void OnMissionLoad(BaseEvent evt){

        ISFSObject dt = (SFSObject)evt.Params["data"];
        int status = dt.GetInt("s");
        if(status == 0){
            WarningMessages.Instance?.AddMessage(DroneMessage.MissionLoading);
            OnScanButtonStatus(false);
            return;
        }
        if(status == 1){
            WarningMessages.Instance?.AddMessage(DroneMessage.MissionLoaded);
            OnScanButtonStatus(true);
            return;
        }
        if(status == -1){
            WarningMessages.Instance?.AddMessage(DroneMessage.MissionLoadError);
            OnScanButtonStatus(false);
            return;
        }

    }

    


    /// <summary>
    /// A static event, so OnMissionLoad can raise it even though the declaration comes later in the
    /// class.
    /// </summary>
    public static event Action<bool> OnScanButtonStatus = delegate {  };

    public static event Action<Vector3,string> OnScreenAddress = delegate {  }; 

    //locAdres
    public void SendScreenAdress(Vector3 pos, string address){
        var dt = new SFSObject();
        dt.PutFloat("x", pos.x);
        dt.PutFloat("y", pos.y);
        dt.PutFloat("z", pos.z);
        dt.PutUtfString("add", address);
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("locAdres", dt));
    }
    
    public void ScreenAdress(BaseEvent evt){
         ISFSObject dt = (SFSObject)evt.Params["data"];

         // The local Vector3 is left unassigned at first. All three components are set before it
         // is used, which is enough for C# definite assignment of a struct.
         Vector3 pos;
         pos.x = dt.GetFloat("x");
         pos.y = dt.GetFloat("y");
         pos.z = dt.GetFloat("z");
         string address = dt.GetUtfString("add");

         OnScreenAddress(pos,address);
         Debug.Log("locAdres");
    }


    public static event Action<bool> OnScreenLock = delegate { };

    /// <summary>
    /// Sends only while the connection is open; otherwise the lock state is dropped without notice.
    /// </summary>
    public void sendScreenLock(bool locked){
        if(SmartfoxManager.instance.sfs.IsConnected){
            var dt = new SFSObject();
            dt.PutBool("lock", locked);
            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("ScreenLock", dt));
        }
        
    }

    public void ScreenLock(BaseEvent evt){
        ISFSObject dt = (SFSObject)evt.Params["data"];
        bool locked = dt.GetBool("lock");
        OnScreenLock(locked);
    }
    #endregion


    #region CoverageScan

    /// <summary>
    /// Sends the eight scan settings as "scansettings". SendScanSettingsSync sends the same keys
    /// under "scansetsync", and ScanSettingsSync receives that one. Both senders do nothing while
    /// disconnected.
    /// </summary>
    public void SendScanSettings(int captureFrequency, int angularvelocity, int speed, 
    int autoImageStart, int waypointPhotDistance,
     string panoramaMode, int ev, int cameraHeading){
        if(SmartfoxManager.instance.sfs.IsConnected){
            var dt = new SFSObject();
            dt.PutInt("cf", captureFrequency);
            dt.PutInt("av", angularvelocity);
            dt.PutInt("sp", speed);
            dt.PutInt("ais", autoImageStart);
            dt.PutInt("wpd", waypointPhotDistance);
            dt.PutUtfString("pmode", panoramaMode);
            dt.PutInt("ev", ev);
            dt.PutInt("csd", cameraHeading);

            
            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("scansettings", dt));
            Debug.Log("scan settings sent");
        }
    }

    public void SendScanSettingsSync( int captureFrequency, int angularvelocity, int speed, 
    int autoImageStart, int waypointPhotDistance,
     string panoramaMode, int ev, int cameraHeading){
        if(SmartfoxManager.instance.sfs.IsConnected){
            var dt = new SFSObject();
            dt.PutInt("cf", captureFrequency);
            dt.PutInt("av", angularvelocity);
            dt.PutInt("sp", speed);
            dt.PutInt("ais", autoImageStart);
            dt.PutInt("wpd", waypointPhotDistance);
            dt.PutUtfString("pmode", panoramaMode);
            dt.PutInt("ev", ev);
            
            dt.PutInt("csd", cameraHeading);
            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("scansetsync", dt));
        }
    }
    /// <summary>
    /// The argument order is cf, av, sp, ais, wpd, pmode, ev, csd, which matches the parameter
    /// order of both senders.
    /// </summary>
    public static event Action<int, int, int, int, int, string, int, int> ScanSettingSync = delegate { };
    public void ScanSettingsSync(BaseEvent evt){
        ISFSObject dt = (SFSObject)evt.Params["data"];

        int captureFrequency = dt.GetInt("cf");
        int angularvelocity = dt.GetInt("av");
        int speed = dt.GetInt("sp");
        int autoImageStart = dt.GetInt("ais");
        int waypointPhotDistance = dt.GetInt("wpd");
        string panoramaMode = dt.GetUtfString("pmode");
        int ev = dt.GetInt("ev"); // exposurevalue
        int cameraHeading = dt.GetInt("csd"); // cameraheading

        ScanSettingSync(captureFrequency, angularvelocity, speed,  autoImageStart,  waypointPhotDistance,
         panoramaMode, ev, cameraHeading);
        
    }

    /// <summary>
    /// Sends the selected settings sub-tab index as "ti", so other clients can show the same tab.
    /// It has no connection check.
    /// </summary>
    public void SendSettingSubTabSync(int tabId)
    {
        var dt = new SFSObject();
        dt.PutInt("ti", tabId);
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("settsubsyc", dt));
    }

    public static event Action<int> OnSettingSubTabSync = delegate { };

    public void SettingSubTabSync(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];

        int tabId = dt.GetInt("ti");

        OnSettingSubTabSync(tabId);
    }

    
    public static event Action OnCaptureCountUpdate = delegate { };
    /// <summary>
    /// Holds the latest capture count from the server. OnCaptureCountUpdate carries no value, so
    /// subscribers read this field.
    /// </summary>
    public static int caputureCount = 0;

    public void CaptureCount(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        // The field is set before the event is raised, so subscribers always see the new count.
        caputureCount = dt.GetInt("count");
        OnCaptureCountUpdate();

    }
    #endregion

    #region scanmission

    /// <summary>
    /// Here the scan mode goes as a UTF string under "scanMode". SendScanMissionSync puts an int
    /// under the same key, and each receiver reads the type its own command uses.
    /// </summary>
    public void SendScanMission(string scanMode, int missionId){
        if(SmartfoxManager.instance.sfs.IsConnected){
            var dt = new SFSObject();
            dt.PutUtfString("scanMode", scanMode);
            dt.PutInt("mId", missionId);
            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("scanmission", dt));
        }
    }

    public static event Action<string,int, int> OnScanMission = delegate { };
    /// <summary>
    /// The echo of this client's own "scanmission" is ignored unless DroneSettings.isSector is set.
    /// The room id comes from the payload when the payload has one, and otherwise from
    /// DroneSettings.roomID. For example, a payload without "roomId" on a client in room 12 raises
    /// (mode, mId, 12).
    /// </summary>
    public void ScanMission(BaseEvent evt){
        User sender = (User) evt.Params["sender"];
        if (!DroneSettings.isSector && sender.IsItMe)
        {
            return; 
        }
        
        ISFSObject dt = (SFSObject)evt.Params["data"];
        Debug.Log("scan mission "+ dt.ToJson());
        string scanMode = dt.GetUtfString("scanMode");
        int missionId = dt.GetInt("mId");
        int roomId = DroneSettings.roomID;
        if(dt.ContainsKey("roomId")){
           roomId = dt.GetInt("roomId"); 
        }
        OnScanMission(scanMode,missionId,roomId);
    }



    public void SendScanMissionSync(int scanMode, int missionId){
        if(SmartfoxManager.instance.sfs.IsConnected){
            var dt = new SFSObject();
            dt.PutInt("scanMode", scanMode);
            dt.PutInt("mId", missionId);
            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("scanmissionsync", dt));
        }
    }
    public static event Action<int, int> OnScanMissionSync = delegate { };
    /// <summary>
    /// Reads "scanMode" as an int, to match SendScanMissionSync.
    /// </summary>
    public void ScanMissionSync(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        int scanMode = dt.GetInt("scanMode");
        int missionId = dt.GetInt("mId");
        OnScanMissionSync(scanMode,missionId);
    }

    public static event Action<ISFSObject> OnDroneConnect = delegate { };

    /// <summary>
    /// Reads the connection fields into locals, but subscribers receive the whole payload object
    /// and read the keys themselves.
    /// </summary>
    public void Droneconnect(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        int roomId = dt.GetInt("roomId");
        string roomName = dt.GetUtfString("roomName");
        string streamurl = dt.GetUtfString("streamurl");
        int lcode = dt.GetInt("lcode");
        int ocode = dt.GetInt("ocode");
        int uId = dt.GetInt("uId");

        int status = dt.GetInt("s");

        OnDroneConnect(dt);
    }

    public static event Action<int, int> OnMultiDronestatus = delegate { };
    /// <summary>
    /// The three Multi handlers share one payload shape: a status "s" and the "roomId" it applies
    /// to. They are passed on as (status, roomId).
    /// </summary>
    public void MultiDronestatus(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        int status = dt.GetInt("s");
        int roomId = dt.GetInt("roomId");
        OnMultiDronestatus(status,roomId);
    }

    public static event Action<int, int> OnMultiMissionstatus = delegate { };
    public void MultiMissionstatus(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        int status = dt.GetInt("s");
        int roomId = dt.GetInt("roomId");
        OnMultiMissionstatus(status, roomId);
    }

    public static event Action<int, int> OnMultiAutopilot = delegate { };
    public void MultiAutopilot(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        int status = dt.GetInt("s");
        int roomId = dt.GetInt("roomId");
        OnMultiAutopilot(status, roomId);
    }

    public static event Action<bool> OnMeadiaRequestSync = delegate { };
    /// <summary>
    /// "s" is a bool in the media messages, unlike the int status codes used elsewhere.
    /// </summary>
    public void MeadiaRequestSync(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        bool success = dt.GetBool("s");
        OnMeadiaRequestSync(success);
    }
    public void SendMeadiaRequestSync(bool isOn)
    {
        if (SmartfoxManager.instance.sfs.IsConnected)
        {
            ISFSObject dt = new SFSObject();
            dt.PutBool("s", isOn);
            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("media_request_sync", dt));
            Debug.Log("meadia request send sync");
        }
    }
    /// <summary>
    /// "isPreview" is an int flag that defaults to 0. Callers pass a non-zero value to ask for a
    /// preview.
    /// </summary>
    public void SendMeadiaRequest(int index, int preview = 0)
    {
        if (SmartfoxManager.instance.sfs.IsConnected)
        {
            ISFSObject dt = new SFSObject();
            dt.PutInt("index", index);
            dt.PutInt("isPreview", preview);

            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("media_request", dt));
            Debug.Log("meadia request send");
        }
    }

    /// <summary>
    /// The same storage location is written under both "s" and "sl".
    /// </summary>
    public void sendMediaLocation(int storageLocation)
    {
        if (SmartfoxManager.instance.sfs.IsConnected)
        {
            ISFSObject dt = new SFSObject();
            dt.PutInt("s", storageLocation);
            dt.PutInt("sl",storageLocation);
            SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("MEDIA_SET", dt));
            Debug.Log("meadia request send");
        }
    }

    public static event Action<int, string> OnMediaPreview = delegate { };
    public void MediaPreview(BaseEvent evt)
    {
        Debug.Log("MediaPreview  ");
        ISFSObject dt = (SFSObject)evt.Params["data"];
        string url = dt.GetUtfString("url");
        // The event arguments put the media index first and the URL second, the reverse of the
        // order they are read.
        int index = dt.GetInt("i"); // media index
        OnMediaPreview(index, url);
    }

    public static event Action OnWindwarning = delegate { };
    /// <summary>
    /// Holds the last wind-warning payload. OnWindwarning carries no data, so subscribers read this
    /// field, which stays null until the first warning arrives.
    /// </summary>
    public static ISFSObject windWarningSFSO = null;
    
    public void WindWarning(BaseEvent evt)
    {
        // The payload is stored before the event fires, so subscribers see the current warning.
        windWarningSFSO =  (SFSObject)evt.Params["data"];
        OnWindwarning();
    }

     public static event Action OnMediaDownloadStop = delegate { };
    public void MediaDownloadStop(BaseEvent evt)
    {
        OnMediaDownloadStop();
    }


    /// <summary>
    /// Relays a text message: SendTCHAT puts it under "msg", and TCHAT reads it back and raises
    /// this event with it.
    /// </summary>
    public static event Action<string> OnTCHAT = delegate { };
    public void SendTCHAT(string msg)
    {
        var dt = new SFSObject();
        dt.PutUtfString("msg", msg);
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("TCHAT", dt));
    }
    public void TCHAT(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        string msg = dt.GetUtfString("msg");
        Debug.Log("TChat" + msg);
        OnTCHAT(msg);
    }

    
    public static event Action OnWeatherReport = delegate { };
    /// <summary>
    /// Same pattern as the wind warning: the last report is kept here and read by subscribers to
    /// OnWeatherReport. SendWeatherReport sends the report as one JSON string under "report".
    /// </summary>
    public static ISFSObject weatherSFSO = null;
    public void SendWeatherReport(string json)
    {
        var dt = new SFSObject();
        dt.PutUtfString("report", json);
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("WeatherReport", dt));
    }
    
    public void WeatherReport(BaseEvent evt)
    {
        weatherSFSO = (SFSObject)evt.Params["data"];
        OnWeatherReport();
    }

    public static event Action OnCofirmLanding = delegate { };
    public void CofirmLanding(BaseEvent evt)
    {
        Debug.Log("Confirm landing");
        OnCofirmLanding();
    }

    public void SendLanding()
    {
        Debug.Log("Confirm send ");
        ISFSObject dt = new SFSObject();
        // The landing confirmation always carries status 1.
        dt.PutInt("status", 1);
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("confirmland", dt));
    }

    public static event Action<int> OnReturnHome = delegate { };
    /// <summary>
    /// Subscribers are notified first. When the status is 1, user controls are then disabled and
    /// music stops, so subscribers run while controls are still enabled.
    /// </summary>
    public void ReturnHome(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        int status = dt.GetInt("s");
        Debug.Log("On ReturnHome " + status.ToString());
        OnReturnHome(status);
        
        if (status == 1) {
            SmartfoxManager.instance.isControlsEnabled = false;
            SoundManager.instance.StopMusic();
        }
    }

    public void SendCancelLanding()
    {
        Debug.Log("cancelReturnHome send ");
        SmartfoxManager.instance.sfs.Send(new PublicMessageRequest("cancelReturnHome"));
    }

    /// <summary>
    /// The boundary and extra settings payloads are passed to subscribers unchanged, so the keys
    /// are read by the subscribers.
    /// </summary>
    public static event Action<ISFSObject> OnBoundarySettingsSync = delegate { };

    public void BoundarySettingsSync(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        OnBoundarySettingsSync(dt);
      
    }

    
    
    public static event Action<ISFSObject> OnExtraSettingsSync = delegate { };
    public void ExtraSettingsSync(BaseEvent evt)
    {
        ISFSObject dt = (SFSObject)evt.Params["data"];
        OnExtraSettingsSync(dt);
    }

    public static event Action OnCrewReady = delegate { };
    /// <summary>
    /// The payload is not read: the arrival of the message alone means the crew is ready.
    /// </summary>
    public void CrewReady(BaseEvent evt)
    {
        OnCrewReady();
    }

    #endregion
}
