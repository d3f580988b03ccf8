// The cockpit HUD jobs (E1/J1-J9, E2/J33, D1/J7, D2/J14 with E1/J26, D2/J24, J25, J31, J32), run through the player against the
// server stand-in, whose console plays the drone's side: the pilot (1111) and an admin crew viewer (3333) whose session is in gimbal mode ("6"), in one run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public sealed class CockpitHudRun : IDisposable
{
    public const string Screen = "PilotScreen(Clone)/Panels/";
    readonly ServerRun server = new ServerRun();
    readonly LivePlayer pilot, crew;

    // What each step showed, by name.
    public readonly Dictionary<string, string> At = new Dictionary<string, string>();

    public CockpitHudRun()
    {
        // These edits must land before any player starts: they turn the cockpit on for Session
        // Room 1, mark session key3333 as started, and make the observer seat an admin
        // pilot_observer in Gimbal mode.
        server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        server.Edit("sessions.json", "\"key3333\", \"started\": 0", "\"key3333\", \"started\": 1");
        server.Edit("sessions.json", "\"pilotType\": \"observer\", \"seat_role\": \"BACK\", \"pilotInfo\": { \"pilotId\": 13, \"nickName\": \"Observer\", \"avatar\": \"0\" }",
            "\"pilotType\": \"pilot_observer\", \"seat_role\": \"BACK\", \"pilotInfo\": { \"pilotId\": 13, \"nickName\": \"admin\", \"avatar\": \"0\" }, \"Mode\": \"Gimbal\"");
        string pilotData = Room.Player(server, 1);
        pilot = new LivePlayer(pilotData, Room.SignIn("1111", "pilot"));
        // The scene wait's result is passed as the start of the avatar wait, so the avatar line
        // only counts if it comes after the scene line.
        pilot.WaitFor("AddLocalCustomAvatar", pilot.WaitFor("[scene] cockpit"));
        At["droneEarly"] = pilot.Do("call FlyingDrone Transform.get_position");
        // The two positions are one second apart, so the drone test can check that it moved along
        // its curve.
        At["droneLate"] = pilot.Do("wait 1") + pilot.Do("call FlyingDrone Transform.get_position");
        At["adminBefore"] = Call("AlertIcons/adminImage", "Image.get_sprite");
        crew = new LivePlayer(Room.Player(server), Room.SignIn("3333", "observer"));
        crew.WaitFor("[scene] cockpit");
        pilot.WaitFor("\"name\":\"admin\"");

        // Step one: battery 42, signal 90, speed 10, position, takeoff, a 125-second timer and arm
        // telemetry; the rssi line comes last so it can serve as the done-marker.
        Send("rssi wifi 90", "pub 1 bc {\"p\":42}", "pub 1 takeoffstatus {\"s\":1,\"t\":1}",
            "rv 1 alertsstatus {\"cp\":1,\"gs\":0,\"nt\":1,\"vs\":0,\"ww\":2,\"sg\":50,\"sdstatus\":2,\"imstatus\":1,\"pbs\":2,\"pts\":0}",
            "ext 1 s_xyz {\"sD\":10.0}", "ext 1 xy {\"lng\":10.001,\"lat\":50.001,\"alt\":30.0,\"rId\":1}",
            "pub 1 pt_cur {\"p\":90.0,\"t\":-10.0,\"r\":0.0,\"y\":5.0,\"head_translation\":[0.1,0.2,0.3]}", "pub 1 pt_cur_fr {\"t\":1.5,\"p\":2.5,\"r\":3.5}",
            "ext 1 timer {\"seconds\":125}",
            "pub 1 robotTelemetry {\"vr_pause\":\"True\",\"left\":{\"force\":1.5,\"sensitivity\":0.5},\"right\":{\"force\":2.0,\"sensitivity\":0.25}}",
            "pub 1 rssi {\"v\":90}");
        Look("1");
        // After three seconds the takeoff box should be gone, so this output must not contain
        // "Box".
        At["cleared"] = pilot.Do("wait 3") + pilot.Do("show " + Screen + "Message");

        // Step two: battery 80, units switched (units true), compass 10, a boundary warning, a
        // zero timer and a weak signal of 5.
        Send("rssi wifi 5", "ext 1 bc {\"p\":80}", "pub 1 compass_lag {\"video_lag\":0.5,\"compass\":10,\"arAlt\":30,\"units\":true}",
            "ext 1 s_xyz {\"sD\":10.0}", "pub 1 warningzone", "ext 1 timer {\"seconds\":0}", "pub 1 rssi {\"v\":5}");
        Look("2");
        At["hidden"] = Call("BatteryWifi/wifiSignal", "Image.get_enabled");
        // A new heading after the declination: each seat's dial ends on their sum.
        Send("rssi wifi 7", "pub 1 pt_cur {\"p\":120.0,\"t\":-10.0,\"r\":0.0,\"y\":5.0}", "pub 1 rssi {\"v\":7}");
        foreach (var (who, screen) in new[] { (pilot, Screen), (crew, "CrewScreen(Clone)/Panels/") })
        {
            // Polls each player until the dial prints ", 130.00)"; keys carry the screen path,
            // e.g. "dialCrewScreen(Clone)/Panels/".
            At["dial" + screen] = VideoRoom.Until(who, $"call {screen}LeftPanel/compassPrefab(Clone)/yawCircle Transform.get_localEulerAngles", ", 130.00)");
        }

        server.Type("pub 1 sessionend");
        // The capture log is read only after "Reset All", so the SessionEnd event has been
        // written.
        pilot.WaitFor("Reset All");
        At["capture"] = File.ReadAllText(Path.Combine(pilotData, "datacapture.log"));
    }

    string Call(string path, string getter) => pilot.Do($"call {Screen}{path} {getter}");

    // Console lines, then both players have handled the last (it prints last) and eased for a while.
    void Send(string last, params string[] lines)
    {
        // Output lengths taken before typing make both waits match only text printed after this
        // batch.
        int p = pilot.Output.Length, c = crew.Output.Length;
        foreach (string line in lines)
        {
            server.Type(line);
        }
        // Waiting on the last line's echo assumes that every earlier line has been handled by
        // then.
        pilot.WaitFor(last, p);
        crew.WaitFor(last, c);
        pilot.Do("wait 1.5");
    }

    void Look(string step)
    {
        // The warning box shows for three seconds: it is read first.
        At["pilot" + step] = pilot.Do("show " + Screen.TrimEnd('/'));
        // Collects, in order, the box sprite, battery fill, HUD wifi sprite, dial angles and the
        // dashboard wifi sprite; the tests read the first "ok (" match as the dial.
        At["images" + step] = string.Join("", new[] { "Message/Box Image.get_sprite", "BatteryWifi/battery Image.get_fillAmount", "BatteryWifi/wifiSignal Image.get_sprite",
            "LeftPanel/compassPrefab(Clone)/yawCircle Transform.get_localEulerAngles" }
            .Select(c => pilot.Do("call " + Screen + c))) + pilot.Do("call cockpitForAvatars(Clone)/Dashboard/Wifi SpriteRenderer.get_sprite");
        At["crew" + step] = crew.Do("show CrewScreen(Clone)/Panels");
        At["model" + step] = pilot.Do("show cockpitForAvatars(Clone)/Dashboard") + pilot.Do("call cockpitForAvatars(Clone)/Dashboard/yawCircle Transform.get_localEulerAngles");
        // Icon sprites in a fixed order, which the alert test's pattern relies on.
        At["alerts" + step] = string.Join("", new[] { "battery", "compass", "gps", "weather", "signal", "admin" }.Select(i => Call($"AlertIcons/{i}Image", "Image.get_sprite")));
    }

    public void Dispose()
    {
        // The players are disposed before the server they talk to.
        pilot.Dispose();
        crew.Dispose();
        server.Dispose();
    }
}

/// <summary>
/// The fixture is built once and shared, so every fact reads the same run's snapshots.
/// </summary>
public class CockpitHudTest : IClassFixture<CockpitHudRun>
{
    readonly Dictionary<string, string> at;

    public CockpitHudTest(CockpitHudRun run) => at = run.At;

    // The numbers in the last "(x, y, z)" printed by a call.
    static float[] Vector(string output) => Regex.Matches(output, @"\(([-\d.]+), ([-\d.]+), ([-\d.]+)\)").Last().Groups.Values.Skip(1)
        .Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();

    [Fact]
    public void BatteryFillAndLabelFromMessageAndExtension()
    {
        Assert.Contains("batteryText \"42%\"", at["pilot1"]);
        // A battery of 42 becomes a fill of 0.42.
        Assert.Contains("ok 0.42", at["images1"]);
        Assert.Contains("batteryText \"42%\"", at["crew1"]);
        Assert.Contains("batteryText \"42%\"", at["model1"]);
        Assert.Contains("batteryText \"80%\"", at["pilot2"]);
    }

    [Fact]
    public void SignalBandAndLabelAndWeakSignalHidesTheIcon()
    {
        Assert.Contains("wifiText \"90%\"", at["pilot1"]);
        // At signal 90, both the HUD icon and the dashboard sprite use wifi0, hence two matches.
        Assert.Equal(2, Regex.Matches(at["images1"], "ok wifi0 ").Count);
        Assert.Matches("Signal\\s+wifiText \"90%\"", at["crew1"]);
        Assert.Contains("wifiText \"5%\"", at["pilot2"]);
        Assert.Contains("ok False", at["hidden"]);
    }

    [Fact]
    public void SpeedInMilesThenKilometres()
    {
        Assert.Matches("speedText \"10\"\\s+speedUnits \"MPH\"", at["pilot1"]);
        // The same sD of 10.0 reads 16 once units switch, since 10 miles is about 16.09 km.
        Assert.Matches("speedText \"16\"\\s+speedUnits \"KPH\"", at["pilot2"]);
    }

    [Fact]
    public void AltitudeInFeetExceptInDiscoveryMode()
    {
        // An altitude of 30.0 shows as 98 feet (30 m is about 98.4 ft); the crew's altitude text
        // stays empty.
        Assert.Matches("AltitudeText \"98\"\\s+AltitudeUnits \"FT\"", at["pilot1"]);
        Assert.Matches("AltitudeText \"\"\\s+AltitudeUnits \"FT\"", at["crew1"]);
    }

    [Fact]
    public void CompassTurnsToHeadingPlusDeclination()
    {
        // The z angle from step one's dial must sit at 93.5, within 0.01.
        Assert.InRange(Vector(Regex.Match(at["images1"], "ok \\(.*").Value)[2], 93.49f, 93.51f);
        Assert.Contains(", 130.00)", at["dialPilotScreen(Clone)/Panels/"]);
        Assert.Contains(", 130.00)", at["dialCrewScreen(Clone)/Panels/"]);
    }

    [Fact]
    public void RemoteUnitChangeSwitchesTheLabels()
    {
        Assert.Matches("AltitudeUnits \"M\"[\\s\\S]*speedUnits \"KPH\"", at["pilot2"]);
        Assert.Matches("AltitudeUnits \"M\"[\\s\\S]*speedUnits \"KPH\"", at["crew2"]);
    }

    [Fact]
    public void RobotArmStatus()
    {
        // The force of 2.0 prints as "2N", while 1.5 keeps its decimal.
        Assert.Contains("statusText \"VR Controls: Paused\\nLeft Arm:\\nForce: 1.5N\\n Sensitivity: 0.5\\nRight Arm:\\nForce: 2N\\nSensitivity: 0.25\"", at["pilot1"]);
    }

    [Fact]
    public void CockpitTitleIsTheMissionName()
    {
        Assert.Contains("Title \"Local mission\"", at["pilot1"]);
        Assert.Contains("Title \"Local mission\"", at["crew1"]);
    }

    [Fact]
    public void LeftPanelDialSpeedAndAltitudeWithUnits()
    {
        Assert.Matches("speedText \"10\"\\s+AltitudeText \"98\"\\s+speedUnits \"miles/hr\"\\s+AltitudeUnits \"feet\"", at["model1"]);
        Assert.InRange(Vector(at["model1"])[2], 93f, 94f);
        Assert.Matches("speedText \"16\"[\\s\\S]*speedUnits \"km/hr\"\\s+AltitudeUnits \"meters\"", at["model2"]);
    }

    [Fact]
    public void TelemetryFeedsReachTheDataCapture()
    {
        // Speed comes from sD and position from xy as lat, lng, alt; rotation comes from pt_cur_fr
        // as t, p, r, and the two events come from takeoffstatus and sessionend.
        foreach (string entry in new[] { " speed 10\n", " position 50.001 10.001 30\n", " rotation 1.5 2.5 3.5\n", " event Takeoff\n", " event SessionEnd\n" })
        {
            Assert.Contains(entry, at["capture"]);
        }
    }

    [Fact]
    public void SessionAndMissionClocks()
    {
        // 125 seconds shows as 2:05, and the mission clock shows the rest of 10:00, which is 7:55;
        // a zero timer gives 0:00 and 10:00.
        Assert.Matches("timeText \"2:05\"\\s+missiontimeText \"7:55\"", at["pilot1"]);
        Assert.Matches("timeText \"0:00\"\\s+missiontimeText \"10:00\"", at["pilot2"]);
    }

    [Fact]
    public void AlertIconsFromConfigRoomVariableBatteryAndAdmin()
    {
        Assert.Matches("AlertIcons\\s+compassImage\\s+gpsImage\\s+batteryImage\\s+networkImage\\s+collisionImage\\s+signalImage\\s+weatherImage\\s+adminImage\\s+Message", at["pilot1"]);
        Assert.Contains("ok adminOffSprite ", at["adminBefore"]);
        Assert.Matches("batteryYellowSprite [\\s\\S]*compass0 [\\s\\S]*gps1 [\\s\\S]*weather1 [\\s\\S]*signal1 [\\s\\S]*adminOnSprite ", at["alerts1"]);
        Assert.Contains("ok batteryBlueSprite ", at["alerts2"]);
        // The crew panel lists only the gps, battery, network and admin icons.
        Assert.Matches("AlertIcons\\s+gpsImage\\s+batteryImage\\s+networkImage\\s+adminImage\\s+Message", at["crew1"]);
    }

    [Fact]
    public void WarningBoxByTypeAndHiddenWhenNone()
    {
        // Takeoff gives a green box and the boundary warning a yellow one; the crew never sees the
        // takeoff box.
        Assert.Matches("Message\\s+Box\\s+Text \"Takeoff\"", at["pilot1"]);
        Assert.Contains("ok green ", at["images1"]);
        Assert.DoesNotContain("Box", at["cleared"]);
        Assert.Matches("Message\\s+Box\\s+Text \"Approaching the boundary\"", at["pilot2"]);
        Assert.Contains("ok yellow ", at["images2"]);
        Assert.DoesNotContain("Takeoff", at["crew1"]);
    }

    [Fact]
    public void LocalClock()
    {
        // A 12-hour clock, from 00 to 12, with AM or PM.
        Assert.Matches("Clock \"(0\\d|1[0-2]):[0-5]\\d [AP]M\"", at["pilot1"]);
    }

    [Fact]
    public void FlyingDroneFollowsItsCurve()
    {
        float[] early = Vector(at["droneEarly"]), late = Vector(at["droneLate"]);
        foreach (float[] p in new[] { early, late })
        {
            Assert.Equal(0f, p[0]);
            // x stays 0 and z = 10 + 2(y − 1) within 0.02; for example, y = 1.5 gives z = 11.
            Assert.Equal(10 + 2 * (p[1] - 1), p[2], 0.02f);
        }
        Assert.True(late[2] > early[2]);
    }
}

/// <summary>
/// Builds its own server and player, apart from the shared fixture, because it needs Race mode.
/// </summary>
public class RacePositionTest
{
    // In race mode the race-position prefab shows the local rank that the drone ranking computes from the drones' positions; being
    // passed shows in the red box (E1/J8, D2/J25).
    [Fact]
    public void RankFromDronePositions()
    {
        using var server = new ServerRun();
        server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        server.Edit("sessions.json", "\"nickName\": \"Left Pilot\", \"avatar\": \"1\" }", "\"nickName\": \"Left Pilot\", \"avatar\": \"1\" }, \"Mode\": \"Race\"");
        using var p = new LivePlayer(Room.Player(server), Room.SignIn("1111", "pilot"));
        p.WaitFor("AddLocalCustomAvatar", p.WaitFor("[scene] cockpit"));
        // Anna is sent twice with seq 0 and then 1, and Ben once, so the screen can report Anna
        // passing.
        foreach (int seq in new[] { 0, 1 })
        {
            server.Type("ext 1 p_xy {\"pilot_xy\":[{\"id\":7,\"nn\":\"Anna\",\"lng\":10.001,\"lat\":50.001,\"alt\":20.0,\"rot\":0.0,\"seq\":" + seq
                + "},{\"id\":8,\"nn\":\"Ben\",\"lng\":10.001,\"lat\":50.001,\"alt\":20.0,\"rot\":0.0,\"seq\":0}]}");
        }
        // The rssi line is typed last and then waited for, so both position updates precede the
        // reading.
        server.Type("pub 1 rssi {\"v\":90}");
        p.WaitFor("rssi wifi 90");
        string screen = p.Do("show " + CockpitHudRun.Screen.TrimEnd('/')) + p.Do($"call {CockpitHudRun.Screen}Message/Box Image.get_sprite");

        // The rank reads 2 out of 3, with the total wrapped in a size tag.
        Assert.Matches("RacePositionPrefab\\(Clone\\)\\s+positionText \"2/<size=30>3</size>\"", screen);
        Assert.Matches("Box\\s+Text \"Anna Passed You\"", screen);
        Assert.Contains("ok red ", screen);
    }
}
