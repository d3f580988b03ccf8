// The racing jobs (D1/J10; D2/J10-J13, J29; E1/J27, J28, J32; C/J44, J45, J58), run through the player against the server stand-in,
// whose console plays the drone's side in race sessions of the main pilot (1111) and the other seat (2222).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// A race session for both seats on the race mission, in the cockpit at once unless it starts in the briefing; what each step showed.
public abstract class RaceRun : IDisposable
{
    public const string Screen = "PilotScreen(Clone)/Panels/";
    private protected readonly ServerRun server = new ServerRun();
    private protected LivePlayer pilot, copilot;
    public readonly Dictionary<string, string> At = new Dictionary<string, string>();
    public string Log => server.Output;

    protected RaceRun(bool briefing = false)
    {
        if (!briefing)
        {
            server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        }
        server.Edit("sessions.json", "\"nickName\": \"Left Pilot\", \"avatar\": \"1\" }", "\"nickName\": \"Left Pilot\", \"avatar\": \"1\" }, \"Mode\": \"Race\"");
        server.Edit("sessions.json", "\"nickName\": \"Right Pilot\", \"avatar\": \"2\" }", "\"nickName\": \"Right Pilot\", \"avatar\": \"2\" }, \"Mode\": \"Race\"");
        server.Edit("http.json", "files/mission1.json", "files/race1.json");
    }

    // Console lines, then the player has run for a while.
    private protected void Send(LivePlayer player, float seconds, params string[] lines)
    {
        foreach (string line in lines)
        {
            server.Type(line);
        }
        player.Do("wait " + seconds);
    }

    public void Dispose()
    {
        pilot?.Dispose();
        copilot?.Dispose();
        server.Dispose();
    }
}

// Both seats on the flat pilot screens: the game state on joining, take-off through the ring above the take-off point, shields,
// viewers' power-ups, weapons and the radar, then the drone flown to the third ring (25 ft up), and the last ring ends the race.
public sealed class FlatRaceRun : RaceRun
{
    public FlatRaceRun()
    {
        server.Edit("files/race1.json", "\"latitude\": \"50.0018\", \"longitude\": \"10.0025\", \"altitude\": \"25\", \"rotation\": \"90\", \"sequence\": \"2\" }",
            "\"latitude\": \"50.001\", \"longitude\": \"10.0015\", \"altitude\": \"10\", \"rotation\": \"90\", \"sequence\": \"2\" }, " +
            "{ \"objectID\": 7, \"id\": 17, \"latitude\": \"50.0018\", \"longitude\": \"10.0025\", \"altitude\": \"25\", \"rotation\": \"90\", \"sequence\": \"3\" }, " +
            "{ \"objectID\": 7, \"id\": 18, \"latitude\": \"50.0005\", \"longitude\": \"10.001\", \"altitude\": \"20\", \"rotation\": \"0\", \"sequence\": \"4\" }");
        server.Edit("sfs.json", "\"rc\": 0,", "\"rc\": 1, \"fs\": { \"$t\": \"float\", \"v\": 0.75 }, \"obsd\": { \"$t\": \"int_array\", \"v\": [13] }, \"ARS\": [ { \"aOID\": 12, \"aOSt\": 1 } ],");
        server.Edit("sfs.json", "\"fs\": { \"$t\": \"float\", \"v\": 1 }, ", "");
        server.Edit("sfs.json", "\"drones\": []", "\"drones\": [ { \"id\": 9, \"seq\": 2, \"nn\": \"Cara\" } ]");
        pilot = new LivePlayer(Room.Player(server), Room.SignIn("1111", "pilot"));
        pilot.WaitFor("add drone count2", pilot.WaitFor("[scene] cockpit"));
        At["joined"] = pilot.Do("show DroneManager") + pilot.Do("show " + Screen + "RacePositionPrefab(Clone)") + Front(pilot)
            + pilot.Do("show Managers/ClientARObjectManager/arParent") + pilot.Do("get GameStateManager.instace.droneMissionState.arObjectDestroyed")
            + pilot.Do("get GameStateManager.instace.droneMissionState.arObjects") + pilot.Do("get GameStateManager.instace.droneMissionState.RingsCollected");
        copilot = new LivePlayer(Room.Player(server), Room.SignIn("2222", "copilot"));
        copilot.WaitFor("AddLocalCustomAvatar", copilot.WaitFor("[scene] cockpit"));
        At["labelLater"] = pilot.Do("wait 5.5") + pilot.Do("show DroneManager");

        Send(pilot, 2, "pub 1 takeoffstatus {\"s\":1,\"t\":1}");
        server.WaitFor("PublicMessage {\"m\":\"ring_pass\"");
        At["afterTakeoff"] = copilot.Do("get GameStateManager.instace.droneMissionState.RingsCollected");

        string avatar = $"http://{server.Address}/files/media1.png";
        Send(pilot, 4.5f, "pub 1 DroneState {\"fs\":0.5,\"bs\":0.5,\"ls\":0.5,\"rs\":0.5}",
            $"ext 1 TRET {{\"sf\":1,\"nn\":\"Viewer One\",\"av\":\"{avatar}\"}}",
            $"ext 1 TRET {{\"BATCH\":[{{\"po\":1,\"nn\":\"Viewer Two\",\"av\":\"{avatar}\"}},{{\"ha\":1,\"nn\":\"Viewer Three\",\"av\":\"PublicObserver\"}}]}}");
        copilot.Do("wait 1.5");
        At["powerUps"] = pilot.Do("show " + Screen + "Racing(Clone)/PowerUps") + pilot.Do("look " + Screen + "Racing(Clone)/PowerUps/Names/TwitchItem(Clone)/Avatar")
            + Shields(pilot) + "\ncopilot " + Shields(copilot);
        At["powerLog"] = server.Output;
        Send(pilot, 1, "pub 1 shieldsrestore");
        At["restored"] = Fills(pilot);

        int p = pilot.Output.Length, c = copilot.Output.Length;
        server.Type("pub 1 DroneState {\"fs\":0.05,\"bs\":1.0,\"ls\":1.0,\"rs\":1.0}");
        pilot.WaitFor("plays alarmClip", p);
        copilot.WaitFor("plays alarmClip", c);
        At["alarm"] = copilot.Do("show " + Screen + "Message\nget RacingController.isSheildDamaged") + pilot.Do("get RacingController.isSheildDamaged");
        pilot.Do("wait 6");
        copilot.Do("wait 1.5");
        At["repaired"] = copilot.Do("get RacingController.isSheildDamaged") + copilot.Do("show " + Screen + "Controls") + Front(copilot);

        pilot.Do("click " + Screen + "WeaponSelection(Clone)/Missile");
        copilot.Do("wait 1");
        At["copilotDots"] = copilot.Do("call " + Screen + "WeaponSelection(Clone)/leftDot RectTransform.get_anchoredPosition");
        copilot.Do("click " + Screen + "WeaponSelection(Clone)/Flare");
        pilot.Do("wait 1");
        At["pilotDots"] = pilot.Do("call " + Screen + "WeaponSelection(Clone)/rightDot RectTransform.get_anchoredPosition")
            + pilot.Do("show " + Screen + "WeaponSelection(Clone)");
        string fire = "call " + Screen + "WeaponSelection(Clone) WeaponSelection.GetMissile";
        At["salvo"] = pilot.Do(fire) + pilot.Do("wait 5.5") + pilot.Do(fire) + pilot.Do("show " + Screen + "WeaponSelection(Clone)/missileSalvoText");

        Send(pilot, 1, "pub 1 pt_cur {\"p\":90.0,\"t\":0.0,\"r\":0.0}");
        At["radar"] = pilot.Do("call " + Screen + "Racing(Clone)/Radar/RadarMap/Arrow Transform.get_localEulerAngles")
            + pilot.Do("show " + Screen + "Racing(Clone)/Radar") + pilot.Do("click " + Screen + "Racing(Clone)/Radar/MapToggle")
            + pilot.Do("show " + Screen + "Racing(Clone)/Radar");

        Send(pilot, 1, "ext 1 timer {\"seconds\":475}");
        server.Type("ext 1 xy {\"lng\":10.0025,\"lat\":50.0018,\"alt\":7.62,\"rId\":1}");
        server.WaitFor("\"rNum\":3,");
        copilot.Do("wait 1");
        server.Type("pub 1 ring_pass {\"rNum\":4}");
        server.WaitFor("$Unity.endofmission");
        copilot.WaitFor("emission");
        copilot.Do("wait 1");
        At["ended"] = pilot.Do("show " + Screen + "RaceEndResult(Clone)") + "\ncopilot " + copilot.Do("show " + Screen + "RaceEndResult(Clone)");
        At["pilotLog"] = pilot.Output;
    }

    static string Front(LivePlayer p) => p.Do($"call {Screen}Racing(Clone)/Shields/Front/fillImage Image.get_fillAmount");

    // Read in one go, a frame apart.
    static string Fills(LivePlayer p) => p.Do(string.Join("\n", new[] { "Shields/Front", "Shields/Back", "Gauges/Power", "Gauges360/Power" }
        .Select(bar => $"call {Screen}Racing(Clone)/{bar}/fillImage Image.get_fillAmount")));

    // The fills after the front's power-up: a repair that comes between the front's read and the back's tears the pair, which is read
    // again (twice at most).
    static string Shields(LivePlayer p)
    {
        string seen = Fills(p);
        for (int i = 0; i < 2 && RaceTest.Numbers(seen) is float[] n && n.Length > 1 && Math.Abs(n[0] - n[1] - 0.05f) > 0.005f; i++)
        {
            seen = Fills(p);
        }
        return seen;
    }
}

public class RaceTest : IClassFixture<FlatRaceRun>
{
    readonly FlatRaceRun run;

    public RaceTest(FlatRaceRun run) => this.run = run;

    internal static float[] Numbers(string output) => Regex.Matches(output, @"ok ([\d.]+)").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();

    // The joining game state sets the rings passed, the shields and the destroyed defences, whose object stays hidden (D1/J10).
    [Fact]
    public void GameStateFillsTheMissionState()
    {
        string joined = run.At["joined"];
        Assert.Matches("Portal\\(Clone\\)\\s+Defence\\(Clone\\)\\s+Disk\\(Clone\\)\\s+Ring\\(Clone\\)\\s+Ring\\(Clone\\)\\s+Ring\\(Clone\\)\\s+Ring\\(Clone\\)\\n(?! )[\\s\\S]*?> get", joined);
        Assert.Contains("> get GameStateManager.instace.droneMissionState.arObjectDestroyed\n13\n", joined);
        Assert.Contains("[12, 1]", joined);
        Assert.Contains("RingsCollected\n1\n", joined);
        Assert.InRange(Numbers(joined)[0], 0.75f, 0.99f);
        Assert.Contains("RingsCollected\n2\n", run.At["afterTakeoff"]);
    }

    // The room's drones rank ahead by the rings of the snapshot; the place clip plays; a label without data hides after 5 s (D2/J10).
    [Fact]
    public void RankingFromTheSnapshot()
    {
        Assert.Matches("DroneManager\\s+\\w+\\(Clone\\)\\s+bgRenderer\\s+droneNameText \"Cara\"", run.At["joined"]);
        Assert.Contains("positionText \"2/<size=30>2</size>\"", run.At["joined"]);
        Assert.Contains("Audio efxSource plays Clip2ndPlace", run.At["pilotLog"]);
        Assert.DoesNotContain("Cara", run.At["labelLater"]);
    }

    // The main pilot repairs and sends the shields, the other seat applies them; below 0.1 the alarm locks the controls until the
    // repair lifts them; a restore fills them (D2/J11).
    [Fact]
    public void ShieldsRepairAlarmAndRestore()
    {
        Assert.Contains("<< 1 PublicMessage {\"m\":\"DroneState\",\"p\":{\"fs\":0.5", run.Log);
        Assert.InRange(Numbers(run.At["powerUps"].Split("copilot")[1])[1], 0.505f, 0.9f);
        Assert.Equal(new float[] { 1, 1, 0.05f, 0.05f }, Numbers(run.At["restored"]));
        Assert.Matches("Box\\s+Text \"Check shields\"[\\s\\S]*True[\\s\\S]*True", run.At["alarm"]);
        Assert.Matches("False\\n[\\s\\S]*?> show .*Controls\\s+Controls\\s+Disk", run.At["repaired"]);
        Assert.InRange(Numbers(run.At["repaired"])[0], 0.1f, 0.9f);
    }

    // A ring passed near the drone is reported, at the take-off point and where the drone flies to; the last ring, passed by another,
    // ends the race with the report on both seats, and the cockpit state goes false (D2/J11, C/J26).
    [Fact]
    public void RingsPassedEndTheRace()
    {
        Assert.Contains("<< 1 Extension {\"c\":\"$Unity.ring_pass_time\",\"p\":{\"rId\":1,\"rNum\":2,", run.Log);
        Assert.Contains("<< 1 Extension {\"c\":\"$Unity.ring_pass_time\",\"p\":{\"rId\":1,\"rNum\":3,", run.Log);
        Assert.Contains("<< 1 PublicMessage {\"m\":\"emission\",\"p\":{\"status\":1,\"missionTime\":125,", run.Log);
        Assert.Matches("\\$Unity.endofmission\",\"p\":\\{\"mID\":1,\"lID\":1,\"mSc\":1,\"dur\":125,.*\"pilots\":\\[.*\"Cara\"", run.Log);
        Assert.Equal(1, Flight.Count(run.Log, "\"m\":\"emission\""));
        Assert.Contains("<< 1 SetRoomVariables {\"v\":[{\"n\":\"isCockpit\",\"v\":false,", run.Log);
        foreach (string seat in run.At["ended"].Split("copilot"))
        {
            Assert.Matches("status \"COMPLETED\"\\s+time \"2:05\"\\s+shieldScore \"\\d+\"\\s+attackScore \"1/2\"\\s+positionText \"2/2\"", seat);
        }
    }

    // A single power-up and a batch fly to the cockpit: a shield gains 0.05, the power gauges of both screens fill, name tags show with the fetched
    // avatar, a social one on the left (D2/J12, C/J58).
    [Fact]
    public void ViewerPowerUpsReachShieldsGaugesAndNameTags()
    {
        string shown = run.At["powerUps"];
        Assert.Matches("Names\\s+TwitchItem\\(Clone\\)\\s+Name \"Viewer (One|Two)\"[\\s\\S]*Name \"Viewer (One|Two)\"\\s+Avatar\\s+Icon\\s+SocialNames\\s+TwitchItem\\(Clone\\)\\s+Name \"Viewer Three\"", shown);
        Assert.Contains("image 4x3", shown);
        Assert.Equal(4, Flight.Count(run.Log, "HTTP 200 /files/media1.png"));
        Match sent = Regex.Matches(run.At["powerLog"], "<< 1 PublicMessage \\{\"m\":\"DroneState\",\"p\":\\{\"fs\":([\\d.]+),\"bs\":([\\d.]+)").Last();
        Assert.InRange(double.Parse(sent.Groups[1].Value, CultureInfo.InvariantCulture) - double.Parse(sent.Groups[2].Value, CultureInfo.InvariantCulture), 0.045, 0.055);
        foreach (string seat in shown.Split("copilot"))
        {
            float[] fills = Numbers(seat);
            Assert.InRange(fills[0] - fills[1], 0.045f, 0.055f);
            Assert.Equal(0.05f, fills[2]);
            Assert.Equal(0.05f, fills[3]);
        }
    }

    // Each seat's pick is sent and moves its dot on the other seat; a missile salvo loads, then fires (D2/J13).
    [Fact]
    public void WeaponPicksAndSalvo()
    {
        Assert.Contains("<< 1 PublicMessage {\"m\":\"SelectedWeapon\",\"p\":{\"Selected\":1,\"isLeft\":true}}", run.Log);
        Assert.Contains("<< 2 PublicMessage {\"m\":\"SelectedWeapon\",\"p\":{\"Selected\":2,\"isLeft\":false}}", run.Log);
        Assert.Contains("ok (-37.00, 19.00)", run.At["copilotDots"]);
        Assert.Matches("ok \\(37.00, -67.00\\)[\\s\\S]*Laser \\[toggle off[\\s\\S]*Missile \\[toggle on[\\s\\S]*Flare \\[toggle on", run.At["pilotDots"]);
        Assert.Matches("ok False[\\s\\S]*ok True[\\s\\S]*missileSalvoText \"3\"", run.At["salvo"]);
    }

    // The radar's arrow turns to the heading; the toggle swaps the radar for the image map (D2/J29).
    [Fact]
    public void RadarArrowAndMapToggle()
    {
        Assert.Matches("ok \\(0.00, 0.00, 266.50\\)\\n[\\s\\S]*?> show .*Radar\\s+Radar\\s+RadarMap\\s+Arrow[\\s\\S]*MapToggle \\[toggle on \"Image map\"\\]", run.At["radar"]);
        Assert.DoesNotContain("RadarMap", run.At["radar"].Split("MapToggle [toggle on")[0].Split("> click")[1]);
    }
}

// The briefing's boards: the other seat first, then the main pilot (a passcode with letters) whose race history fails; Ready takes
// both to the cockpit, where the time runs out.
public sealed class BoardsRun : RaceRun
{
    public BoardsRun() : base(briefing: true)
    {
        server.Edit("sessions.json", "\"passcode\": \"1111\"", "\"passcode\": \"R111\"");
        server.Edit("sfs.json", "\"1111\",", "\"R111\",");
        copilot = new LivePlayer(Room.Player(server), Room.SignIn("2222", "copilot"));
        copilot.WaitFor("[scene] mission");
        server.WaitFor("getleftpilotslastrace&code=2222");
        copilot.WaitFor("racehistory&code=2222&recent&");
        copilot.WaitFor("raceleaderboard&missionId=1&recent&");
        // The left seat is told twice at once: the reloads overlap.
        server.Type("rv 1 pilotsLeftAv {\"avatarId\":1,\"isLeft\":true,\"name\":\"Left Pilot\",\"sid\":2}");
        server.Type("rv 1 pilotsLeftAv {\"avatarId\":1,\"isLeft\":true,\"name\":\"Left Pilot\",\"sid\":2}");
        Room.Wait(() => Flight.Count(server.Output, "raceleaderboard&missionId=1&recent&") >= 3 ? "3" : "", "3");
        const string boards = "show BriefingCanvas/Leaderboards";
        At["copilot"] = copilot.Do("wait 1") + copilot.Do(boards) + copilot.Do("click BriefingCanvas/Leaderboards/TeamTab") + copilot.Do(boards)
            + copilot.Do("click BriefingCanvas/Leaderboards/PilotTab") + copilot.Do(boards);

        server.Edit("http.json", "\"getleftpilotsracehistory\"", "\"off-getleftpilotsracehistory\"");
        pilot = new LivePlayer(Room.Player(server, 1), Room.SignIn("R111", "pilot"));
        pilot.WaitFor("[scene] mission");
        Room.Wait(() => Flight.Count(server.Output, "racehistory&code=R111") >= 6 ? "6" : "", "6");
        server.WaitFor("getleftpilotslastrace&code=R111");
        At["pilot"] = pilot.Do("wait 3") + pilot.Do(boards + "/LastRace");
        pilot.Do("click BriefingCanvas/Leaderboards/TeamTab");
        At["follows"] = copilot.Do("wait 2") + copilot.Do(boards);

        pilot.Do("click BriefingCanvas/ReadyButton");
        pilot.WaitFor("AddLocalCustomAvatar", pilot.WaitFor("[scene] cockpit"));
        copilot.WaitFor("AddLocalCustomAvatar", copilot.WaitFor("[scene] cockpit"));
        Send(pilot, 1, "pub 1 takeoffstatus {\"s\":1,\"t\":1}", "ext 1 timer {\"seconds\":0}");
        server.WaitFor("$Unity.endofmission");
        copilot.WaitFor("emission");
        At["timedOut"] = copilot.Do("wait 1") + pilot.Do("show " + Screen + "RaceEndResult(Clone)") + "\ncopilot " + copilot.Do("show " + Screen + "RaceEndResult(Clone)");
    }
}

public class BoardsTest : IClassFixture<BoardsRun>
{
    readonly BoardsRun run;

    public BoardsTest(BoardsRun run) => this.run = run;

    // The team board and the pilot's races fill with m:ss rows, once after overlapping reloads; a tab change goes to the other seat,
    // which follows it; a failing board is fetched again up to 4 times (C/J44, J45).
    [Fact]
    public void BoardsRowsSharedViewAndRetries()
    {
        string copilot = run.At["copilot"];
        foreach (string row in new[] { "LastRaceItem(Clone)", "LeaderBoardItem(Clone)", "LeaderBoardPilotItem(Clone)" })
        {
            Assert.Equal(2, Flight.Count(copilot, row));
        }
        Assert.Matches("TeamBoard\\s+AllTab \\[toggle on \"All\"\\][\\s\\S]*Header \"Rank  Pilot  Time  Shields  Date\"\\s+AllRows\\s+LeaderBoardItem\\(Clone\\)\\s+rank \"1\"\\s+avatar\\s+" +
            "nickName \"Left Pilot\"\\s+time \"2:05\"\\s+score \"380\"\\s+date \"2024-05-02\"[\\s\\S]*nickName \"Anna\"\\s+time \"3:10\"", copilot);
        Assert.Matches("PilotBoard[\\s\\S]*date \"2024-05-02\"\\s+time \"2:05\"\\s+race \"Local mission\"\\s+score \"380\"[\\s\\S]*time \"-:--\"", copilot);
        Assert.Contains("<< 1 PublicMessage {\"m\":\"LeaderState\",\"p\":{\"state\":2}}", run.Log);
        Assert.Contains("<< 2 PublicMessage {\"m\":\"LeaderState\",\"p\":{\"state\":0}}", run.Log);
        Assert.Matches("Leaderboards\\s+TeamBoard[\\s\\S]*TeamTab \\[toggle on[\\s\\S]*PilotTab \\[toggle off", run.At["follows"]);
        Assert.DoesNotContain("PilotBoard", run.At["follows"]);
        Assert.Equal(6, Flight.Count(run.Log, "racehistory&code=R111"));
    }

    // The last race's rows, asked for by the passcode as typed (C/J45).
    [Fact]
    public void LastRaceRows()
    {
        Assert.Contains("getleftpilotslastrace&code=R111&missionId=1&", run.Log);
        Assert.Matches("LastRaceItem\\(Clone\\)\\s+rank \"1\"\\s+avatar\\s+nickName \"Left Pilot\"\\s+rings \"2\"\\s+time \"2:05\"\\s+LastRaceItem\\(Clone\\)\\s+rank \"2\"" +
            "\\s+avatar\\s+nickName \"Anna\"\\s+rings \"1\"\\s+time \"3:10\"", run.At["pilot"]);
    }

    // When the time runs out after take-off, the main pilot ends the race as failed, and the other seat shows it too (D2/J11).
    [Fact]
    public void TimeOutFailsTheRace()
    {
        Assert.Contains("\"m\":\"emission\",\"p\":{\"status\":2,\"missionTime\":600,", run.Log);
        Assert.Contains("\"c\":\"$Unity.endofmission\",\"p\":{\"mID\":1,\"lID\":1,\"mSc\":2,", run.Log);
        foreach (string seat in run.At["timedOut"].Split("copilot "))
        {
            Assert.Matches("status \"FAILED - TIMEOUT\"\\s+time \"10:00\"\\s+shieldScore \"400\"\\s+attackScore \"0/2\"", seat);
        }
    }
}

// The 3D cockpit's screen of the main pilot: shields and alarm, weapons by the wheel and a click, a salvo, and the return home.
public sealed class Cockpit3DRaceRun : RaceRun
{
    const string Ui = "PilotCockpit/CockpitUI";

    public Cockpit3DRaceRun()
    {
        pilot = new LivePlayer(Room.Player(server), Room.SignIn("1111", "pilot"));
        pilot.WaitFor("AddLocalCustomAvatar", pilot.WaitFor("[scene] cockpit"));
        pilot.Do("scene cockpit3D");
        foreach (string line in new[] { "pub 1 takeoffstatus {\"s\":1,\"t\":1}", "ext 1 timer {\"seconds\":475}", "pub 1 DroneState {\"fs\":0.05,\"bs\":0.5,\"ls\":0.5,\"rs\":0.5}" })
        {
            server.Type(line);
        }
        pilot.WaitFor("plays alarmClip");
        At["alarm"] = pilot.Do($"call {Ui}/sheildBackCollect/fillImage Image.get_fillAmount\nget {Ui} PilotCockpitUI.isSheildDamaged\nshow {Ui}/controlObject");
        At["weapons"] = pilot.Do("scroll -1") + pilot.Do("wait 1") + pilot.Do($"click {Ui}/Flare");
        Send(pilot, 1, "pub 1 SelectedWeapon {\"Selected\":1,\"isLeft\":false}");
        string fire = $"call {Ui} PilotCockpitUI.GetMissile";
        At["dots"] = pilot.Do($"call {Ui}/leftDot RectTransform.get_anchoredPosition") + pilot.Do($"call {Ui}/rightDot RectTransform.get_anchoredPosition")
            + pilot.Do($"show {Ui}");
        At["salvo"] = pilot.Do(fire) + pilot.Do("wait 5.5") + pilot.Do(fire) + pilot.Do($"show {Ui}/missileSalvoText");
        pilot.Do($"click {Ui}/ReturnHomeButton");
        server.WaitFor("$Unity.endofmission");
        At["report"] = pilot.Do($"show {Ui}/RaceEndResult");
        Send(pilot, 1, "ext 1 timer {\"seconds\":0}");
        Send(pilot, 1, "ext 1 timer {\"seconds\":0}");
        At["later"] = pilot.Do($"show {Ui}/RaceEndResult");
        At["log"] = pilot.Output;
    }
}

public class Cockpit3DRaceTest : IClassFixture<Cockpit3DRaceRun>
{
    readonly Cockpit3DRaceRun run;

    public Cockpit3DRaceTest(Cockpit3DRaceRun run) => this.run = run;

    // Received shields fill the bars and the main pilot repairs and sends them; below 0.1 the alarm locks the controls (E1/J27).
    [Fact]
    public void ShieldsAndAlarm()
    {
        Assert.Matches("ok 0.5\\d*\\n[\\s\\S]*?> get .*\\s+True\\n[\\s\\S]*?> show .*\\s+not found", run.At["alarm"]);
        Assert.Contains("Audio musicSource plays alarmClip", run.At["log"]);
        Assert.Contains("<< 1 PublicMessage {\"m\":\"DroneState\",\"p\":{\"fs\":0.06", run.Log);
    }

    // The wheel and a click pick the main pilot's weapon and send it; the other seat's pick moves the right dot; a salvo loads (E1/J28).
    [Fact]
    public void WeaponsAndSalvo()
    {
        Assert.Contains("<< 1 PublicMessage {\"m\":\"SelectedWeapon\",\"p\":{\"Selected\":1,\"isLeft\":true}}", run.Log);
        Assert.Contains("<< 1 PublicMessage {\"m\":\"SelectedWeapon\",\"p\":{\"Selected\":2,\"isLeft\":true}}", run.Log);
        Assert.Matches("ok \\(-37.00, -67.00\\)[\\s\\S]*ok \\(37.00, 19.00\\)[\\s\\S]*Laser \\[toggle off[\\s\\S]*Missile \\[toggle on[\\s\\S]*Flare \\[toggle on", run.At["dots"]);
        Assert.Matches("ok False[\\s\\S]*ok True[\\s\\S]*missileSalvoText \"3\"", run.At["salvo"]);
    }

    // The return-home button after take-off ends the mission as failed: the report shows, the room is told; the timer's end later
    // leaves it as it is (E1/J32).
    [Fact]
    public void ReturnHomeReport()
    {
        foreach (string report in new[] { run.At["report"], run.At["later"] })
        {
            Assert.Matches("RaceEndResult\\s+status \"FAILED - TIMEOUT\"\\s+time \"2:05\"\\s+shieldScore \"\\d+\"\\s+attackScore \"0/2\"", report);
        }
        Assert.Contains("<< 1 PublicMessage {\"m\":\"emission\",\"p\":{\"status\":2,\"missionTime\":125,", run.Log);
        Assert.Contains("\"c\":\"$Unity.endofmission\",\"p\":{\"mID\":1,\"lID\":1,\"mSc\":2,\"dur\":125,", run.Log);
    }
}
