/*
 * Keeps the drone's four shield levels, ring count and end of mission in a DroneMissionState taken
 * from GameStateManager at Start. Damage, power-ups and a timed auto-repair change the shields
 * locally. The main pilot sends all four values as a DroneState public message.
 * UpdateRemoteShield, subscribed to SmartfoxManager's updateDroneState, overwrites the local
 * values with received ones. Every shield path redraws the four fill widgets and runs checkAlarm.
 * Update watches for all rings passed, and a session timeout also ends the mission;
 * SendMissionComplete then shows results, tells teammates and posts the mission record to the
 * server extension, with isEndMission making sure only the first ending is handled.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Util;
using Sfs2X.Entities.Data;

public class RacingController : MonoBehaviour
{
    /// <summary>
    /// Fill widgets for each shield. Every change to a shield value is followed by UpdateFill on
    /// the matching widget, so the display stays in step with droneMissionState.
    /// </summary>
    [SerializeField] private PowerUpCollect sheildFrontCollect;
    [SerializeField] private PowerUpCollect sheildBackCollect;
    [SerializeField] private PowerUpCollect sheildLeftCollect;
    [SerializeField] private PowerUpCollect sheildRightCollect;
    /// <summary>
    /// Played through SoundManager by checkAlarm while any shield is below 0.1, at most once every
    /// five seconds.
    /// </summary>
    [SerializeField] private AudioClip alarmClip;

    /// <summary>
    /// Assigned in Start, and every method here reads and writes shields and rings through it, so
    /// they rely on Start having run.
    /// </summary>
    DroneMissionState droneMissionState;
    /// <summary>
    /// Time.time of the last auto-repair tick. It starts at 0, so the first tick comes once
    /// Time.time passes the repair interval.
    /// </summary>
    float sheilRepairTime;

    /// <summary>
    /// Static flag set true by checkAlarm while any shield is below 0.1, and false once all four
    /// are at or above it.
    /// </summary>
    public static bool isSheildDamaged;

    /// <summary>
    /// Set in Awake so other code can reach this controller without holding a reference.
    /// </summary>
    public static RacingController instance;
    void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // SmartfoxManager.instance must already exist here. Both subscriptions are undone in
        // OnDestroy; otherwise the static OnRingPassed would keep calling into a destroyed
        // controller.
        SmartfoxManager.instance.updateDroneState += UpdateRemoteShield;
        SmartfoxManager.OnRingPassed += RingCollectedRemote;

        droneMissionState = GameStateManager.instace.droneMissionState;
        // Draws the stored levels once, so the widgets match the state before any repair or damage
        // arrives.
        sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
        sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
        sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
        sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);

        EventManager.Instance.AddListener<SessionTimeOutEvent>(OnTimeOut);
    }
    void OnDestroy()
    {
        SmartfoxManager.instance.updateDroneState -= UpdateRemoteShield;
        SmartfoxManager.OnRingPassed -= RingCollectedRemote;
        EventManager.Instance.RemoveListener<SessionTimeOutEvent>(OnTimeOut);
    }

    /// <summary>
    /// Time.time of the last alarm sound, used by checkAlarm to wait five seconds between repeats.
    /// </summary>
    float checkShiledTime;
    /// <summary>
    /// Set by the first call of SendMissionComplete or MissionCompleteRemote that gets past its
    /// guard. Later calls return at once, so results and server messages go out at most once.
    /// </summary>
    public bool isEndMission;
    bool isRaceCompleted;
    // Update is called once per frame
    void Update()
    {
        if (SmartfoxManager.instance.isTakeOff)
        {
            // Runs every frame while airborne in MissionMode and CollectionMode. Once the ring count reaches
            // the total, the warnings and SendMissionComplete(1) run once; a non-main pilot then
            // waits for the main pilot's emission.
            if (GameStateManager.gameMode == GameStateManager.MissionMode || GameStateManager.gameMode == GameStateManager.CollectionMode)
            {

                if (droneMissionState.RingsCollected >= ClientARObjectManager.instance.totalRingCount && !DroneSettings.freeFlight && !GameStateManager.instace.isMissionCompleted && !isRaceCompleted)
                {
                    isRaceCompleted = true;
                    WarningMessages.Instance.AddMessage(DroneMessage.RaceCompleted);
                    WarningMessages.Instance.AddMessage(DroneMessage.ReturningToBase);

                    SendMissionComplete(1);
                }
            }
        }

        // Auto-repair tick: every auto_repair_shields_seconds, each shield below 1 gains 0.01,
        // clamped to 1. For example, 0.995 becomes 1.005 and is clamped to 1, so that shield is
        // skipped on later ticks. The timer resets on every client, but only the main pilot
        // repairs.
        if (Time.time - sheilRepairTime > DroneSettings.auto_repair_shields_seconds)
        {
            sheilRepairTime = Time.time;
            // Only the main pilot raises the shields and sends the result, so the repair step runs
            // on a single client.
            if (DroneSettings.isMainPilot)
            {
                bool isSheildUpdate = false;
                if (droneMissionState.shieldFrontValue < 1)
                {
                    isSheildUpdate = true;
                    droneMissionState.shieldFrontValue += 0.01f;
                    if (droneMissionState.shieldFrontValue > 1)
                        droneMissionState.shieldFrontValue = 1;

                    sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
                }
                if (droneMissionState.shieldBackValue < 1)
                {
                    isSheildUpdate = true;
                    droneMissionState.shieldBackValue += 0.01f;
                    if (droneMissionState.shieldBackValue > 1)
                        droneMissionState.shieldBackValue = 1;

                    sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
                }
                if (droneMissionState.shieldLeftValue < 1)
                {
                    isSheildUpdate = true;
                    droneMissionState.shieldLeftValue += 0.01f;
                    if (droneMissionState.shieldLeftValue > 1)
                        droneMissionState.shieldLeftValue = 1;

                    sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
                }
                if (droneMissionState.shieldRightValue < 1)
                {
                    isSheildUpdate = true;
                    droneMissionState.shieldRightValue += 0.01f;
                    if (droneMissionState.shieldRightValue > 1)
                        droneMissionState.shieldRightValue = 1;

                    sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);
                }
                // The alarm check and the broadcast happen only when at least one shield changed,
                // so full shields send nothing on each tick.
                if (isSheildUpdate)
                {
                    checkAlarm();

                    // The fs, bs, ls and rs keys are the ones UpdateRemoteShield reads back.
                    ISFSObject data = new SFSObject();
                    data.PutDouble("fs", droneMissionState.shieldFrontValue);
                    data.PutDouble("bs", droneMissionState.shieldBackValue);
                    data.PutDouble("ls", droneMissionState.shieldLeftValue);
                    data.PutDouble("rs", droneMissionState.shieldRightValue);
                    SmartfoxManager.instance.sfs.Send(new Sfs2X.Requests.PublicMessageRequest("DroneState", data));
                }
            }
        }
    }

    /// <summary>
    /// Listener for SessionTimeOutEvent. Observers and drones still on the ground do not end the
    /// mission. Status 2 marks the result as a timeout.
    /// </summary>
    void OnTimeOut(IEvent timeOutEvent)
    {
        if (!DroneSettings.isObserver)
        {
            if (SmartfoxManager.instance.isTakeOff)
                SendMissionComplete(2); // time out
        }
    }

    /// <summary>
    /// Fills all four shields to 1 and redraws them. Unlike the other shield changes, it runs no
    /// alarm check and sends nothing.
    /// </summary>
    public void RestoreShields()
    {
        droneMissionState.shieldFrontValue = 1;
        droneMissionState.shieldBackValue = 1;
        droneMissionState.shieldLeftValue = 1;
        droneMissionState.shieldRightValue = 1;

        sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
        sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
        sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
        sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);
    }

    /// <summary>
    /// Subtracts damage from the shield named front, back, left or right, and clamps at 0: 0.3
    /// minus 0.5 leaves 0. Any other name changes no shield, but the alarm check still runs and the
    /// main pilot still sends all four values.
    /// </summary>
    public void UpdateShield(string sheildName, float damage)
    {
        if (sheildName == "front")
        {
            droneMissionState.shieldFrontValue -= damage;
            if (droneMissionState.shieldFrontValue < 0)
                droneMissionState.shieldFrontValue = 0;

            sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
        }
        else if (sheildName == "back")
        {
            droneMissionState.shieldBackValue -= damage;
            if (droneMissionState.shieldBackValue < 0)
                droneMissionState.shieldBackValue = 0;

            sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
        }
        else if (sheildName == "left")
        {
            droneMissionState.shieldLeftValue -= damage;
            if (droneMissionState.shieldLeftValue < 0)
                droneMissionState.shieldLeftValue = 0;

            sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
        }
        else if (sheildName == "right")
        {
            droneMissionState.shieldRightValue -= damage;
            if (droneMissionState.shieldRightValue < 0)
                droneMissionState.shieldRightValue = 0;

            sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);
        }

        checkAlarm();

        // Only the main pilot sends the new levels to the room.
        if (DroneSettings.isMainPilot)
        {
            ISFSObject data = new SFSObject();
            data.PutDouble("fs", droneMissionState.shieldFrontValue);
            data.PutDouble("bs", droneMissionState.shieldBackValue);
            data.PutDouble("ls", droneMissionState.shieldLeftValue);
            data.PutDouble("rs", droneMissionState.shieldRightValue);
            SmartfoxManager.instance.sfs.Send(new Sfs2X.Requests.PublicMessageRequest("DroneState", data));
        }
    }

    /// <summary>
    /// Overwrites all four shields from the received fs, bs, ls and rs doubles, cast to float with
    /// no clamping. It then redraws them and runs the alarm check, so a low value from another
    /// client also raises the alarm here.
    /// </summary>
    public void UpdateRemoteShield(ISFSObject sfso)
    {
        droneMissionState.shieldFrontValue = (float)sfso.GetDouble("fs");
        droneMissionState.shieldBackValue = (float)sfso.GetDouble("bs");
        droneMissionState.shieldLeftValue = (float)sfso.GetDouble("ls");
        droneMissionState.shieldRightValue = (float)sfso.GetDouble("rs");

        sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
        sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
        sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
        sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);

        checkAlarm();
    }

    /// <summary>
    /// The alarm applies only in MissionMode, while airborne and before the mission is completed.
    /// If any shield is under 0.1, it plays the alarm and warning at most every five seconds and
    /// sends CommandsStatus disabled on every call. Otherwise it stops the music and re-enables
    /// commands only if SmartfoxManager's isControlsEnabled is set. Example: front at 0.05 disables
    /// commands; once front reaches 0.1 or more, they follow isControlsEnabled again.
    /// </summary>
    private void checkAlarm()
    {
        if (GameStateManager.instace.isMissionCompleted || !SmartfoxManager.instance.isTakeOff)
            return;

        if (GameStateManager.gameMode != GameStateManager.MissionMode)
            return;

        if (droneMissionState.shieldFrontValue < 0.1f || droneMissionState.shieldBackValue < 0.1f || droneMissionState.shieldLeftValue < 0.1f || droneMissionState.shieldRightValue < 0.1f)
        {
            if (Time.time - checkShiledTime > 5.0f)
            {
                SoundManager.instance.PlayMusic(alarmClip);
                WarningMessages.Instance.AddMessage(DroneMessage.CheckShields);
                checkShiledTime = Time.time;
            }

            isSheildDamaged = true;
            EventManager.Instance.Dispatch(new CommandsStatus() { isEnabled = false });
        }
        else
        {
            SoundManager.instance.StopMusic();
            isSheildDamaged = false;

            EventManager.Instance.Dispatch(new CommandsStatus() { isEnabled = SmartfoxManager.instance.isControlsEnabled });
        }
    }

    /// <summary>
    /// Adds 0.05 to the shield matching the power-up, clamped to 1 (0.98 becomes 1), then redraws
    /// it and checks the alarm. Other PowerUpType values change nothing, and nothing is sent to
    /// other clients here.
    /// </summary>
    public void UpdatePowerUp(PowerUpType powerType)
    {
        if (powerType == PowerUpType.SheildFront)
        {
            droneMissionState.shieldFrontValue += 0.05f;
            if (droneMissionState.shieldFrontValue > 1)
                droneMissionState.shieldFrontValue = 1;

            sheildFrontCollect.UpdateFill(droneMissionState.shieldFrontValue);
            checkAlarm();
        }
        else if (powerType == PowerUpType.SheildBack)
        {
            droneMissionState.shieldBackValue += 0.05f;
            if (droneMissionState.shieldBackValue > 1)
                droneMissionState.shieldBackValue = 1;

            sheildBackCollect.UpdateFill(droneMissionState.shieldBackValue);
            checkAlarm();
        }
        else if (powerType == PowerUpType.SheildLeft)
        {
            droneMissionState.shieldLeftValue += 0.05f;
            if (droneMissionState.shieldLeftValue > 1)
                droneMissionState.shieldLeftValue = 1;

            sheildLeftCollect.UpdateFill(droneMissionState.shieldLeftValue);
            checkAlarm();
        }
        else if (powerType == PowerUpType.SheildRight)
        {
            droneMissionState.shieldRightValue += 0.05f;
            if (droneMissionState.shieldRightValue > 1)
                droneMissionState.shieldRightValue = 1;

            sheildRightCollect.UpdateFill(droneMissionState.shieldRightValue);
            checkAlarm();
        }
    }

    /// <summary>
    /// Applies another client's ring count only if it is higher than the local one, so duplicate or
    /// older counts are ignored. The ring at index RingsCollected - 1 is marked as collected
    /// remotely: a count of 3 marks ring 2. If several rings were skipped, only the last one gets
    /// CollecRemote.
    /// </summary>
    public void RingCollectedRemote(int RingsCollected)
    {
        if (droneMissionState.RingsCollected < RingsCollected)
        {
            Collectable ring = ClientARObjectManager.instance.GetRing(RingsCollected - 1);
            if (ring != null)
                ring.CollecRemote();

            droneMissionState.RingsCollected = RingsCollected;
        }
    }

    /// <summary>
    /// Sets the count to the ring's sequence instead of adding one, so passing the same ring twice
    /// keeps the same count. The main pilot also reports the pass with the current server timer.
    /// </summary>
    public void RingCollected(int id, int sequence)
    {
        droneMissionState.RingsCollected = sequence;
        if (DroneSettings.isMainPilot)
            SmartfoxManager.instance.sendRingPassTime(TimeDisplay.serverTimer, sequence);
    }

    /// <summary>
    /// Shows results for a mission ended elsewhere, reading the same status, missionTime,
    /// shieldScore, defenceDes and defenceCount keys that SendMissionComplete writes into its
    /// emission message. Unlike SendMissionComplete, it shows the panel in every game mode. The
    /// time is formatted the same way: 125 seconds gives 2:05.
    /// </summary>
    public void MissionCompleteRemote(ISFSObject sfso)
    {
        if (isEndMission)
            return;
        isEndMission = true;

        if (RaceEndResults.Instance != null)
        {
            int status = sfso.GetInt("status");
            int missionTime = sfso.GetInt("missionTime");

            int mints = missionTime / 60;
            int secs = missionTime % 60;

            RaceEndResults raceEndResults = RaceEndResults.Instance;
            // Any status other than 1 is shown as a timeout failure.
            raceEndResults.status.text = status == 1 ? "COMPLETED" : "FAILED - TIMEOUT";
            raceEndResults.time.text = string.Format("{0:0}:{1:00}", mints, secs);
            raceEndResults.shieldScore.text = sfso.GetInt("shieldScore").ToString();
            raceEndResults.attackScore.text = sfso.GetInt("defenceDes").ToString() + "/" + sfso.GetInt("defenceCount").ToString();
            // Position comes from DroneManager's static values, not from the message.
            raceEndResults.positionText.text = DroneManager.dronePos.ToString() + "/" + DroneManager.totalDrones.ToString();

            raceEndResults.gameObject.SetActive(true);
        }

        SoundManager.instance.StopMusic();
        GameStateManager.instace.MissionEnd();
    }

    // status 1 = Mission COmplete , 2 = Mission Failled Time out
    public void SendMissionComplete(int status)
    {
        // The guards run in order. An ended mission returns first. Non-main pilots then return
        // before isEndMission is set, so on those clients the flag stays false until a remote end
        // arrives.
        if (isEndMission)
            return;

        if (!DroneSettings.isMainPilot)
            return;

        isEndMission = true;
        Debug.Log("SendMissionComplete " + status);
         
        // The shield score is the sum of the four levels times 100, truncated. Full shields give
        // 400; levels of 1, 0.5, 0.75 and 0.25 give 250.
        int shieldScore = (int)((droneMissionState.shieldFrontValue + droneMissionState.shieldBackValue + droneMissionState.shieldLeftValue + droneMissionState.shieldRightValue) * 100);
        // Elapsed time is the limit minus the server timer: a limit of 300 and a timer of 75 give
        // 225 seconds, shown as 3:45. A negative timer would push it past the limit, so it is
        // capped there.
        int missionTime = (DroneSettings.missionData?.missionTimeLimit ?? 0) - TimeDisplay.serverTimer;
        if (DroneSettings.missionData != null)
        {
            if (missionTime > DroneSettings.missionData.missionTimeLimit)
                missionTime = DroneSettings.missionData.missionTimeLimit;
        }

        int mints = missionTime / 60;
        int secs = missionTime % 60;

        // FreeFlightMode and TourismMode skip the results panel, but they still stop the music, end the mission
        // and send both messages.
        if (GameStateManager.gameMode != GameStateManager.FreeFlightMode && GameStateManager.gameMode != GameStateManager.TourismMode && RaceEndResults.Instance != null)
        {
            RaceEndResults raceEndResults = RaceEndResults.Instance;
            raceEndResults.status.text = status == 1 ? "COMPLETED" : "FAILED - TIMEOUT";
            raceEndResults.time.text = string.Format("{0:0}:{1:00}", mints, secs);
            raceEndResults.shieldScore.text = shieldScore.ToString();
            raceEndResults.attackScore.text = ClientARObjectManager.instance.defenceObjectsDestroyed.ToString() + "/" + ClientARObjectManager.instance.totalDefenceCount.ToString();
            raceEndResults.positionText.text = DroneManager.dronePos.ToString() + "/" + DroneManager.totalDrones.ToString();

            raceEndResults.gameObject.SetActive(true);
        }

        SoundManager.instance.StopMusic();

        GameStateManager.instace.MissionEnd();

        {
            // Team message whose keys are the ones MissionCompleteRemote reads to rebuild the
            // results panel.
            ISFSObject data = new SFSObject();
            data.PutInt("status", status);
            data.PutInt("missionTime", missionTime);
            data.PutInt("shieldScore", shieldScore);
            data.PutInt("defenceDes", ClientARObjectManager.instance.defenceObjectsDestroyed);
            data.PutInt("defenceCount", ClientARObjectManager.instance.totalDefenceCount);

            SmartfoxManager.instance.SendPublicMessage("emission", data);
        }


        // dronesTimes, ARObjects and missionStats each carry one entry. Apart from cod and iRS,
        // all their fields are -1.
        ISFSArray dronesTimes = new SFSArray();
        {
            ISFSObject data = new SFSObject();
            data.PutInt("aOID", -1);
            data.PutInt("aOSt", -1);
            dronesTimes.AddSFSObject(data);
        }


        ISFSArray ARObjects = new SFSArray();
        {
            ISFSObject data = new SFSObject();
            data.PutInt("wID", -1);
            data.PutInt("wBC", -1);
            data.PutInt("wRC", -1);
            ARObjects.AddSFSObject(data);
        }


        // Shield levels as whole percentages, truncated: 0.456 becomes 45.
        ISFSObject shileds = new SFSObject();
        shileds.PutInt("sFD", (int)(droneMissionState.shieldFrontValue * 100));
        shileds.PutInt("sBD", (int)(droneMissionState.shieldBackValue * 100));
        shileds.PutInt("sLD", (int)(droneMissionState.shieldLeftValue * 100));
        shileds.PutInt("sRD", (int)(droneMissionState.shieldRightValue * 100));

        ISFSArray missionStats = new SFSArray();
        {
            ISFSObject data = new SFSObject();
            data.PutInt("cod", DroneSettings.passcode);
            // Always 0 here, because non-main pilots returned earlier.
            data.PutInt("iRS", DroneSettings.isMainPilot ? 0 : 1);
            data.PutInt("wID", -1);
            data.PutInt("sho", -1);
            data.PutInt("aOi", -1);
            data.PutInt("aOD", -1);
            missionStats.AddSFSObject(data);
        }

        {
            // Mission record for the $Unity.endofmission extension request. mID reads
            // DroneSettings.missionData, so it must be set before a mission ends.
            ISFSObject data = new SFSObject();

            data.PutInt("mID", DroneSettings.missionData.missionId);
            data.PutInt("lID", 1);
            data.PutInt("mSc", status);
            data.PutInt("dur", missionTime);
            data.PutInt("sco", shieldScore);
            // sco and ssc both carry the shield score.
            data.PutInt("ssc", shieldScore);
            data.PutInt("sfr", 31);
            data.PutInt("ode", 4);


            // CollectionMode adds item counts: all rings plus disks as the total, and only the ring
            // count as collected.
            if (GameStateManager.gameMode == GameStateManager.CollectionMode)
            {
                data.PutInt("ict", ClientARObjectManager.instance.totalRingCount + ClientARObjectManager.instance.totalDiskCount);
                data.PutInt("ic", droneMissionState.RingsCollected);
            }

            // MissionMode adds one pilot entry per drone in DroneManager's list. rings_collected is
            // the drone's sequence only when its id is -1, and 0 for every other drone.
            if (GameStateManager.gameMode == GameStateManager.MissionMode)
            {
                List<RemoteDroneData> remoteDronesList = GameStateManager.instace.droneManager.dronesList;
                ISFSArray droneArray = new SFSArray();
                for (int i = 0; i < remoteDronesList.Count; i++)
                {
                    ISFSObject remoteDrone = new SFSObject();
                    remoteDrone.PutInt("id", remoteDronesList[i].id);
                    remoteDrone.PutUtfString("pilot_name", remoteDronesList[i].name);
                    if (remoteDronesList[i].id == -1)
                    {
                        remoteDrone.PutInt("rings_collected", remoteDronesList[i].sequence);
                    }
                    else
                    {
                        remoteDrone.PutInt("rings_collected", 0);
                    }

                    droneArray.AddSFSObject(remoteDrone);
                }
                data.PutSFSArray("pilots", droneArray);
            }

            data.PutSFSArray("ARS", dronesTimes);
            data.PutSFSArray("WMI", ARObjects);
            data.PutSFSObject("DRS", shileds);
            data.PutSFSArray("PFD", missionStats);

            SmartfoxManager.instance.SendExtentionResponce("$Unity.endofmission", data, false);
        }
        Debug.Log("end of the mission");
    }

}
