/*
 * Tracks the local pilot and remote racers as RemoteDroneData entries, gives each a
 * VirtualDroneControl label, and ranks them by race progress. OnEnable rebuilds the collections
 * with the local drone first and subscribes to remote drone updates and ring collection. Remote
 * entries come from the server game state once the cockpit loads (AddDrone) or from live updates
 * (CreateDrone, then ReadDroneData). A ring collection, a remote update, or a frame that has a
 * next ring each calls UpdatePositions, which reorders dronesList, assigns places, raises
 * PositionUpdate, and plays place audio and pass messages. The drones dictionary and dronesList
 * share the same objects, but the dictionary holds only remote drones, keyed by server id.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class DroneManager : MonoBehaviour
{
    public GameObject dronePrefab;
    public GameObject droneLocalPrefab;

    [SerializeField]
    private AudioClip Clip1stPlace;
    [SerializeField]
    private AudioClip Clip2ndPlace;
    [SerializeField]
    private AudioClip Clip3rdPlace;
    [SerializeField]
    private AudioClip Clip4thPlace;
    [SerializeField]
    private AudioClip Clip5thPlace;

   
    /// <summary>
    /// The local pilot's entry, created in OnEnable; it is added to dronesList but never to drones.
    /// </summary>
    RemoteDroneData localDrone;
    /// <summary>
    /// The local pilot's 1-based place from the last UpdatePositions run.
    /// </summary>
    public static int dronePos;
    /// <summary>
    /// The count of dronesList, refreshed by OnEnable, CreateDrone and AddDrone.
    /// </summary>
    public static int totalDrones;

    /// <summary>
    /// Both events start with an empty handler, so raising them with no subscribers does nothing.
    /// </summary>
    public static event Action<RemoteDroneData> onDroneDataCreate = (RemoteDroneData a) => { };
    public static event Action<int, int> PositionUpdate = (int a, int b) => { };

    /// <summary>
    /// Remote drones by server id; DroneUpdate uses it to tell an update for a known drone from a
    /// new one.
    /// </summary>
    public Dictionary<int, RemoteDroneData> drones = new Dictionary<int, RemoteDroneData>();
    /// <summary>
    /// Every drone, including the local one, in race order after UpdatePositions, so index j holds
    /// place j + 1.
    /// </summary>
    public List<RemoteDroneData> dronesList = new List<RemoteDroneData>();

    /// <summary>
    /// Set once the server drone list has been read, so Update reads it only once per enable.
    /// </summary>
    bool loadDrones;
    /// <summary>
    /// When false, OnEnable creates no local label and Update skips local position tracking.
    /// </summary>
    public static bool droneLabelEnabled = true;
    void Start()
    {
        // Camera switches and take-off re-evaluate whether the local label is visible; OnDestroy
        // removes the same handlers.
        DeviceCameraSwitchButton.SetDeviceCamera += SetDeviceCam;
        GroundCameraSwitchButton.SetGroundCamera += SetDeviceCam;
        SmartfoxManager.instance.onTakeOff += OntakeOff;
        GameStateManager.onMissionEnd += OnMissionEnd;
    }


    private void OnDestroy()
    {
        DeviceCameraSwitchButton.SetDeviceCamera -= SetDeviceCam;
        SmartfoxManager.instance.onTakeOff -= OntakeOff;
        GameStateManager.onMissionEnd -= OnMissionEnd;
        GroundCameraSwitchButton.SetGroundCamera -= SetDeviceCam;
    }
    private void OnMissionEnd()
    {
        loacalDroneLable(false);
    }

    void OntakeOff()
    {
        TryEnableLocalLable();
    }

    void SetDeviceCam(bool enabled)
    {
        TryEnableLocalLable();
    }

    void TryEnableLocalLable()
    {
        // The local label shows only after take-off while the device or ground camera is enabled;
        // any other state hides it.
        if (SmartfoxManager.instance.isTakeOff && (DeviceCameraSwitchButton.isEnable || GroundCameraSwitchButton.isEnable))
        {
            loacalDroneLable(true);
        }
        else
        {
            loacalDroneLable(false);
        }
    }

    void loacalDroneLable(bool enable)
    {
        // Does nothing until OnEnable has created the local label.
        if (localDrone != null && localDrone.virtualDrone != null)
        {
            localDrone.virtualDrone.gameObject.SetActive(enable);
        }
    }

    //when a ring is collected
    void OnRingCollection(Collectable c)
    {
       // The collected ring's sequence becomes the local drone's; if a ring exists for that
       // sequence, the camera's distance to it becomes the tiebreak, otherwise the local race is
       // marked complete.
       localDrone.sequence = c.sequence;
        Collectable collectable = ClientARObjectManager.instance.GetRing(localDrone.sequence);
        if (collectable != null)
        {
            localDrone.ditanceToNextRing = Vector3.Distance(CockpitLoader.instance.virtualCamera.transform.position,
        collectable.transform.position);
        }
        else
        {
            localDrone.isRaceCompleted = true;
        }
        UpdatePositions();
    }

    void UpdatePositions()
    {
        // oldPos is read before sorting so a change of place can be detected afterwards; with
        // fewer than two drones nothing is ranked.
        int oldPos = localDrone.pos;
        int n = dronesList.Count;
        if (n < 2)
        {
            return;
        }

        // Only remote drones are checked. One silent for more than 3 seconds gets the total ring
        // count as its sequence, which ranks it as if every ring were collected.
        foreach (int id in drones.Keys)
        {
            if ((Time.time - drones[id].timeStamp) > 3.0)
            {
                drones[id].sequence = ClientARObjectManager.instance.totalRingCount;
            }
        }
        // Loop to validate the position properties
        for (int i = 0; i < n - 1; i++)
        {
            for (int j = 0; j < n - i - 1; j++)
            {
                if (dronesList[j].isRaceCompleted)
                    continue;
                //swap the position
                if (dronesList[j].sequence < dronesList[j+1].sequence)
                {
                    RemoteDroneData t = dronesList[j];
                    dronesList[j] = dronesList[j + 1];
                    dronesList[j + 1] = t;
                }

                if(dronesList[j].sequence == dronesList[j + 1].sequence && dronesList[j].ditanceToNextRing > dronesList[j + 1].ditanceToNextRing)
                {
                    RemoteDroneData t = dronesList[j];
                    dronesList[j] = dronesList[j + 1];
                    dronesList[j + 1] = t;
                }
                // Slot j is numbered only after its pair is settled; the last slot is never j in
                // the inner loop, so it is numbered after the loops.
                dronesList[j].pos = 1 + j;
            }
        }

        dronesList[dronesList.Count - 1].pos = dronesList.Count;

        // Sends the local place and the field size, which PositionUI shows.
        if(PositionUpdate != null)
            PositionUpdate(localDrone.pos, dronesList.Count);

        dronePos = localDrone.pos;
        // A lower number is a better place. After moving up, dronesList[dronePos] (0-based) is the
        // drone now one place behind; after moving down, dronesList[dronePos - 2] is the drone one
        // place ahead. Example: moving from 3rd to 2nd names the drone at index 2. The bounds
        // checks skip the message when no such drone exists.
        if (dronePos < oldPos)
        {
            PlayPositionAudio();
            if(dronePos < dronesList.Count)
                WarningMessages.Instance.AddMessage(" You Passed "+dronesList[dronePos].name, MessageBoxType.GREEN);
        }
        else if (dronePos > oldPos){
            PlayPositionAudio();
            if (dronePos - 2 >= 0)
                WarningMessages.Instance.AddMessage(dronesList[dronePos-2].name + " Passed You", MessageBoxType.RED);
        }
    }


    void PlayPositionAudio()
    {
        // Only places 1 to 5 have clips; any other place plays nothing.
        switch(dronePos)
        {
            case 1:
                SoundManager.instance.PlaySingle(Clip1stPlace,true);
                break;
            case 2:
                SoundManager.instance.PlaySingle(Clip2ndPlace, true);
                break;
            case 3:
                SoundManager.instance.PlaySingle(Clip3rdPlace, true);
                break;
            case 4:
                SoundManager.instance.PlaySingle(Clip4thPlace , true);
                break;

            case 5:
                SoundManager.instance.PlaySingle(Clip5thPlace, true);
                break;



        }
    }


    private void OnEnable()
    {
        // Each enable starts a fresh race view: old labels are destroyed, both collections are
        // cleared, and the local entry is rebuilt with the rings already collected.
        for (int i = 0; i < dronesList.Count; ++i)
        {
            if(dronesList[i].virtualDrone!= null)
                Destroy(dronesList[i].virtualDrone.gameObject);

        }

        Debug.Log("clear all drones" + dronesList.Count);
        drones.Clear();
        dronesList.Clear();

        localDrone = new RemoteDroneData(DroneSettings.leftPilotName, 0, 0, 0,0);         
        localDrone.sequence = GameStateManager.instace.droneMissionState.RingsCollected;
        dronesList.Add(localDrone);

        loadDrones = false;

        if (droneLabelEnabled)
        {

            GameObject go;
            // MissionMode gives the local pilot the same prefab as the remote drones; other modes use
            // the local prefab.
            if (GameStateManager.gameMode == GameStateManager.MissionMode) { 
                 go = Instantiate(dronePrefab, transform, false);
            }else{
                go = Instantiate(droneLocalPrefab, transform, false);
            }

            var virtualDrone = go.GetComponent<VirtualDroneControl>();

            localDrone.virtualDrone = virtualDrone;
            virtualDrone.droneNameText.text = DroneSettings.leftPilotName;
            virtualDrone.droneData = localDrone;
         
            
            // The label starts inactive, and TryEnableLocalLable then shows it only if the
            // take-off and camera conditions hold.
            go.SetActive(false);
            TryEnableLocalLable();
            // Subscribed only when the label exists, matching the same check in OnDisable.
            SmartfoxManager.onLeftUserUpdate += LeftUserUpdate;
        }

        totalDrones = dronesList.Count;
        // OnDisable removes these handlers, so a disabled manager ignores remote updates and
        // collections.
        SmartfoxManager.onRemoteDroneUpdate += DroneUpdate;
        Collectable.OnCollect += OnRingCollection;
    }

    void OnDisable()
    {
        if (droneLabelEnabled)
        {
            SmartfoxManager.onLeftUserUpdate -= LeftUserUpdate;
        }
     
        SmartfoxManager.onRemoteDroneUpdate -= DroneUpdate;
        Collectable.OnCollect -= OnRingCollection;
    }


    public void LeftUserUpdate(int userId,string name, int avatarId, int platformType)
    {
        // Renames both the local entry and its label; this handler is subscribed in OnEnable right
        // after the label is created.
        if(localDrone!=null){
            
            localDrone.name = name;
            localDrone.virtualDrone.droneNameText.text = name;
        }
    }


    /// <summary>
    /// Accumulates frame time so the local target is refreshed about once per second.
    /// </summary>
    float followResetTimer;
    void Update()
    {
        if (droneLabelEnabled)
        {
            //check local drone position
            followResetTimer += Time.deltaTime;
            if (followResetTimer > 1)
            {
                // Converts the current latitude and longitude offset from the map centre into
                // local x and z. The longitude offset is scaled by the cosine of the centre
                // latitude, and both offsets use the same fixed factor.
                float cos = Mathf.Cos((float)DroneSettings.mapData.centerLatitude * Mathf.Deg2Rad);

                float x = (float)((SmartfoxManager.instance.current_longitude - DroneSettings.mapData.centerLongitude) * cos) * 364173f;
                float z = (float)(SmartfoxManager.instance.current_latitude - DroneSettings.mapData.centerLatitude) * 364173f;
                followResetTimer = 0;
                // The previous target becomes the start so the label blends on from where it was
                // heading. Resetting lerpTime restarts that blend in VirtualDroneControl, and the
                // new timeStamp keeps the label past its 5-second hide check.
                localDrone.StartPos = localDrone.TargetPos;
                localDrone.TargetPos = new Vector3(x,
                    SmartfoxManager.instance.current_altitude,
                   z);
                localDrone.timeStamp = Time.time;
                localDrone.lerpTime = 0;

            }
        }

        // Each frame refreshes the local distance to the next ring and re-ranks; once no ring
        // exists for that sequence, neither happens here.
        Collectable collectable = ClientARObjectManager.instance.GetRing(localDrone.sequence);
        if (collectable != null)
        {
            localDrone.ditanceToNextRing = Vector3.Distance(CockpitLoader.instance.virtualCamera.transform.position,
        collectable.transform.position);
   
            UpdatePositions();
        }

        // Runs once after the cockpit flag is set. It reads each entry of the game state's
        // "drones" array (id, seq, nn); AddDrone ignores ids already present. loadDrones is set
        // before the null checks, so a missing game state is not retried until the next enable.
        if (!loadDrones && DroneSettings.isInCockpit)
        {
            loadDrones = true;
            if (SmartfoxManager.instance.gameState != null)
            {
                var droneList = SmartfoxManager.instance.gameState.GetSFSArray("drones");
                if (droneList != null)
                {
                    for (int i = 0; i < droneList.Size(); ++i)
                    {
                        var entry = droneList.GetSFSObject(i);
                        int id = entry.GetInt("id");
                        int seq = entry.GetInt("seq");
                        string name = entry.GetUtfString("nn");
                        AddDrone(id, seq, name);
                    }
                }
                UpdatePositions();
            }
        }
    }

    public void DroneUpdate(ISFSObject sfso)
    {
        // Updates outside the cockpit are dropped; a known id refreshes its data, and an unknown
        // one creates a drone.
        if (DroneSettings.isInCockpit)
        {
            String name = sfso.GetUtfString("nn");
            int id = sfso.GetInt("id");

            if (drones.ContainsKey(id))
            {

                ReadDroneData(drones[id], sfso);

            }
            else
            {
                CreateDrone(sfso);
            }
        }
    }

    void ReadDroneData(RemoteDroneData data, ISFSObject sfso)
    {
        double lng = sfso.GetDouble("lng");
        double lat = sfso.GetDouble("lat");
        float alt = (float)sfso.GetDouble("alt");
        float rot = (float)sfso.GetDouble("rot");
        int seq = sfso.GetInt("seq");
     
        // The comparison uses the stored sequence, which UpdateData overwrites below. Example:
        // stored 4 and incoming 5 animate ring 4 and measure from the drone's last target to ring
        // 5. If no ring 5 exists, the drone is marked finished.
        if(data.sequence < seq){
            Collectable passedRing = ClientARObjectManager.instance.GetRing(seq-1);
            if (passedRing != null)
            {
               passedRing.UpdateCollect();
               data.virtualDrone.UpdateCollect();
            }
            Collectable ring = ClientARObjectManager.instance.GetRing(seq);
            if (ring != null)
            {
               
                data.ditanceToNextRing = Vector3.Distance(data.TargetPos,ring.transform.localPosition);
            }
            else
            {
                data.isRaceCompleted = true;
            }

        }
        data.UpdateData(lng, lat, alt, rot,seq);
        // A label hidden while its drone was silent shows again with the fresh position.
        data.virtualDrone.gameObject.SetActive(true);

        UpdatePositions();

    }
    void CreateDrone(ISFSObject sfso)
    {
        // Builds the label and data from a drone's first update, including its position.
        // DroneUpdate calls this only for unknown ids; Dictionary.Add throws on an id already
        // present.
        String name = sfso.GetUtfString("nn");
        int id = sfso.GetInt("id");
        GameObject droneInstance = Instantiate(dronePrefab, transform, false);
        VirtualDroneControl drone = droneInstance.GetComponent<VirtualDroneControl>();
        drone.droneNameText.text = name;
        float lng = (float)sfso.GetDouble("lng");
        float lat = (float)sfso.GetDouble("lat");
        float alt = (float)sfso.GetDouble("alt");
        float rot = (float)sfso.GetDouble("rot");
        RemoteDroneData data = new RemoteDroneData(name, lng, lat, alt, rot);
        data.id = id;
        data.sequence = sfso.GetInt("seq");
        data.virtualDrone = drone;
        drones.Add(id, data);
        drone.droneData = data;
        dronesList.Add(data);
        if(onDroneDataCreate!=null)
            onDroneDataCreate(data);
        totalDrones = dronesList.Count;
        Debug.Log(" create drone count" + totalDrones);
    }


    public void AddDrone(int id,int seq, string name)
    {

        // Drones from the game state have no position yet, so coordinates start at zero; an id
        // already known is ignored.
        if (drones.ContainsKey(id))
            return;

        GameObject droneInstance = Instantiate(dronePrefab, transform, false);
        VirtualDroneControl drone = droneInstance.GetComponent<VirtualDroneControl>();
        drone.droneNameText.text = name;
    
        RemoteDroneData data = new RemoteDroneData(name, 0, 0, 0, 0);
        data.id = id;
        data.sequence = seq;
        data.virtualDrone = drone;
        drones.Add(id, data);
        drone.droneData = data;
        dronesList.Add(data);
        if (onDroneDataCreate != null)
            onDroneDataCreate(data);


        totalDrones = dronesList.Count;
        Debug.Log("add drone count" + totalDrones);
    }

}
