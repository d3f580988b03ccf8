// The sector and replay jobs (C/J23's sector route; D2/J30, E2/J13, E2/J14, D1/J19, D1/J24; D1/J26), run through the player program
// against the server stand-in. A sector session reads no game server of its own, so the player first signs in to a normal session
// (whose briefing answers the status query), which the operator ends; then the sector session opens the control room, where the
// console plays the drones. Each job asserts in its own fact.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Xunit;

public sealed class ControlRoomRun : IDisposable
{
    internal readonly ServerRun Server = new ServerRun();
    readonly LivePlayer player;
    public readonly Dictionary<string, string> Seen = new Dictionary<string, string>();

    public ControlRoomRun()
    {
        player = new LivePlayer(Room.Player(Server), Room.SignIn("1111", "pilot"));
        int briefing = player.WaitFor("[scene] mission2d");
        Seen["briefing status"] = Step(new[] { "pub 1 $Admin.clientStatus" }, "wait 0.5");
        Server.Type("pub 1 sessionend");
        int menu = player.WaitFor("[scene] MenuPC", briefing);
        player.Type(Room.SignIn("7777", "sector"));
        player.WaitFor("[scene] ControlRoom", player.WaitFor("[scene] WaitingScreen", menu + 1));
        foreach (string e in new[] { "OnDroneConnect", "OnMultiDronestatus", "OnMultiMissionstatus", "OnMultiAutopilot" })
        {
            player.Do("listen SmartfoxPublicMessages." + e);
        }
        Seen["room"] = Step(new[] { "ext 3 xy {\"lng\":10.0025,\"lat\":50.0015,\"alt\":40.0,\"rId\":11}", "pub 3 pt_cur {\"p\":90.0,\"t\":-10.0,\"r\":0.0,\"roomId\":11}" },
            "show ControlRoomCanvas", "show ARSystem", "look ControlRoomCanvas/Map/DroneMarker(Clone)", "look ControlRoomCanvas/Map/DroneMarker(Clone)/Icon",
            "look ControlRoomCanvas/Map/CameraMarker(Clone)", "look ControlRoomCanvas/Map/CameraMarker(Clone)/Icon", "get ControlRoomCanvas/Map/MissionLine(Clone) MapLine.points",
            "look ARSystem/DroneMarkers/DroneMarker3D(Clone)", "look ARSystem/ARDrone");
        int heard = player.Output.Length, logged = Server.Output.Length;
        foreach (string line in new[] { "pub 3 multi_dronestatus {\"s\":0,\"roomId\":11}", "pub 3 multi_autopilot {\"s\":1,\"roomId\":11}",
            "pub 3 multi_missionstatus {\"s\":1,\"roomId\":11}", "pub 3 droneconnect {\"roomId\":13,\"roomName\":\"Drone C\",\"streamurl\":\"s13\",\"lcode\":1,\"ocode\":2,\"uId\":23,\"s\":1}" })
        {
            Server.Type(line);
        }
        player.WaitFor("OnDroneConnect({\"roomId\":13", heard);
        Seen["status"] = player.Output.Substring(heard) + Step(new string[0], "look ControlRoomCanvas/DroneList/ControlListItem(Clone)/status1",
            "look ControlRoomCanvas/DroneList/ControlListItem(Clone)/status2", "look ControlRoomCanvas/DroneList/ControlListItem(Clone)/status3",
            "look ControlRoomCanvas/DroneList/ControlListItem(Clone)/status4", "show ControlRoomCanvas/DroneList") + Server.Output.Substring(logged);
        Seen["selected"] = Step(new string[0], "click ControlRoomCanvas/DroneList/ControlListItem(Clone)", "look ControlRoomCanvas/DroneList/ControlListItem(Clone)",
            "show ARSystem", "get ARSystem/ARDrone ARDrone.rotationSimpleSlerp");
        Seen["follow"] = Step(new[] { "ext 3 xy {\"lng\":10.0025,\"lat\":50.0015,\"alt\":40.0,\"rId\":11}", "pub 3 pt_cur {\"p\":90.0,\"t\":-10.0,\"r\":0.0,\"roomId\":11}" }, "wait 1");
        Seen["follow"] += Step(new[] { "ext 3 xy {\"lng\":10.0005,\"lat\":50.0005,\"alt\":20.0,\"rId\":12}", "pub 3 pt_cur {\"p\":10.0,\"t\":-30.0,\"r\":0.0,\"roomId\":12}" },
            "look ARSystem/ARDrone");
        Seen["camera"] = Step(new string[0], "click ControlRoomCanvas/Map/CameraMarker(Clone)");
        Seen["camera"] += Step(new[] { "ext 3 xy {\"lng\":10.0025,\"lat\":50.0015,\"alt\":40.0,\"rId\":11}" }, "look ARSystem/ARDrone");
        Seen["gimbal"] = Step(new string[0], "call ControlRoomCanvas ControlRoomManager.SelectDrone 12", "look ControlRoomCanvas/DroneList/ControlListItem(Clone)",
            "show ARSystem", "get ARSystem/ARDrone ARDrone.rotationSimpleSlerp", "get ARSystem/ARDrone ARDrone.cameraSelected");
        Seen["room status"] = Step(new[] { "pub 3 $Admin.clientStatus" }, "wait 0.5");
    }

    string Step(string[] console, params string[] commands) => ScanRun.Step(Server, player, console, commands);

    public void Dispose()
    {
        player.Dispose();
        Server.Dispose();
    }
}

public class ControlRoomTests : IClassFixture<ControlRoomRun>
{
    readonly Dictionary<string, string> seen;
    readonly string log;

    public ControlRoomTests(ControlRoomRun run)
    {
        seen = run.Seen;
        log = run.Server.Output;
    }

    // C/J23: a sector session, which loads no config, leaves the waiting room for the control room and asks for its panel list.
    [Fact]
    public void SectorSessionReachesTheControlRoom()
    {
        Assert.Contains("\"c\":\"$Unity.sectorpanellist\",\"p\":{\"rId\":3}", log);
        Assert.Contains("ControlRoomCanvas", seen["room"]);
    }

    // D2/J30: the sector's drones listed and numbered, a later one added; the selected row tinted; their 2D markers (turned by their heading)
    // and 3D markers placed around the sector centre; the mission line on the map; the camera marker with its 360 icon.
    [Fact]
    public void SectorDronesListedWithTheirMarkers()
    {
        Assert.Matches("DroneList\\s+ControlListItem\\(Clone\\) \\[button \"1\"\\][\\s\\S]*ControlListItem\\(Clone\\) \\[button \"2\"\\]", seen["room"]);
        Assert.Matches("Map\\s+DroneMarker\\(Clone\\) \\[button \"Drone A\"\\][\\s\\S]*DroneMarker\\(Clone\\) \\[button \"Gimbal B\"\\][\\s\\S]*CameraMarker\\(Clone\\) \\[button \"Tower\"\\]", seen["room"]);
        Assert.Matches("DroneMarker\\(Clone\\)\nposition \\(426.67, 180.00, 0.00\\)[^\n]*\nposition \\(0.00, 0.00, 0.00\\)", seen["room"]);
        Assert.Contains("rotation (0.00, 0.00, 356.50)", seen["room"]);
        Assert.Contains("(-213.33, 180.00), (213.33, -180.00)", seen["room"]);
        Assert.Matches("CameraMarker\\(Clone\\)\nposition \\(-426.67, 288.00, 0.00\\)", seen["room"]);
        Assert.Contains("rotation (0.00, 0.00, 270.00) scale (1.00, 1.00, 1.00) sprite camera360", seen["room"]);
        Assert.Matches("DroneMarkers\\s+DroneMarker3D\\(Clone\\)\\s+Billboard\\s+Name \"Drone A\"[\\s\\S]*Name \"Gimbal B\"", seen["room"]);
        Assert.Contains("DroneMarker3D(Clone)\nposition (234.08, 131.23, 182.09) rotation (0.00, 93.50, 0.00)", seen["room"]);
        Assert.Matches("ControlListItem\\(Clone\\) \\[button \"3\"\\]", seen["status"]);
        Assert.Matches("ControlListItem\\(Clone\\)\n[^\n]*RGBA\\(0.500, 0.500, 0.500, 1.000\\)\n[^\n]*RGBA\\(1.000, 1.000, 1.000, 1.000\\)", seen["selected"]);
        Assert.Matches("ControlListItem\\(Clone\\)\n[^\n]*RGBA\\(1.000, 1.000, 1.000, 1.000\\)\n[^\n]*RGBA\\(0.500, 0.500, 0.500, 1.000\\)", seen["gimbal"]);
    }

    // E2/J13: selecting a drone shows its mission's markers, numbered, in the AR view; a drone without a mission clears them.
    [Fact]
    public void SelectedDroneMissionMarkersInTheArView()
    {
        Assert.DoesNotContain("ARObjects3DList", seen["room"]);
        Assert.Matches("ARObjects3DList\\(Clone\\)\\s+ARMarker3D\\(Clone\\)\\s+Title \"<size=200>1</size>\\\\nGate\"[\\s\\S]*Title \"<size=200>2</size>\\\\nRoof\"", seen["selected"]);
        Assert.DoesNotContain("ARObjects3DList", seen["gimbal"]);
    }

    // E2/J14: the AR view stays until a drone is selected, then follows that drone's position and gimbal only; a selected camera fixes
    // it at the camera's pose; a gimbal drone turns it smoothly.
    [Fact]
    public void ArViewFollowsTheSelectedDroneOrCamera()
    {
        Assert.Contains("ARDrone\nposition (0.00, 0.00, 0.00) rotation (0.00, 0.00, 0.00)", seen["room"]);
        Assert.Contains("False", seen["selected"].Substring(seen["selected"].IndexOf("rotationSimpleSlerp")));
        Assert.Matches("position \\(234\\.\\d\\d, 131\\.2\\d, 182\\.\\d\\d\\) rotation \\(10.00, 93.50, 360.00\\)", seen["follow"]);
        Assert.Contains("position (-234.11, 0.00, 291.54) rotation (20.00, 180.00, 0.00)", seen["camera"]);
        Assert.Matches("rotationSimpleSlerp\nTrue\n[\\s\\S]*cameraSelected\nFalse", seen["gimbal"]);
    }

    // D1/J19: the multi-drone messages raise their events, which light the row's status lights; a mission status loads the missions again.
    [Fact]
    public void MultiDroneStatusRaisesItsEvents()
    {
        string status = seen["status"];
        Assert.Contains("[event] SmartfoxPublicMessages.OnMultiDronestatus(0, 11)", status);
        Assert.Contains("[event] SmartfoxPublicMessages.OnMultiAutopilot(1, 11)", status);
        Assert.Contains("[event] SmartfoxPublicMessages.OnMultiMissionstatus(1, 11)", status);
        Assert.Contains("[event] SmartfoxPublicMessages.OnDroneConnect({\"roomId\":13", status);
        Assert.Matches("status1\n[^\n]*RGBA\\(0.000, 1.000, 0.000, 1.000\\)\n[\\s\\S]*?> look [^\n]*status2\n[^\n]*RGBA\\(1.000, 0.000, 0.000, 1.000\\)\n[\\s\\S]*?> look [^\n]*status3\n"
            + "[^\n]*RGBA\\(0.000, 1.000, 0.000, 1.000\\)\n[\\s\\S]*?> look [^\n]*status4\n[^\n]*RGBA\\(0.000, 1.000, 0.000, 1.000\\)", status);
        Assert.Contains("getSectorActiveMissionList&sfsRoomId=3", status);
    }

    // D1/J24: the briefing and the control room answer the operator's status query.
    [Fact]
    public void BriefingAndControlRoomAnswerTheStatusQuery()
    {
        Assert.Contains("{\"m\":\"clientStatusResponse\",\"p\":{\"clienttype\":0,\"isleftseat\":1,\"status\":0,\"audioStatus\":0,\"videoStatus\":0,\"passcode\":1111}}", seen["briefing status"]);
        Assert.Contains("{\"m\":\"clientStatusResponse\",\"p\":{\"clienttype\":0,\"isleftseat\":1,\"status\":1,\"audioStatus\":0,\"videoStatus\":0,\"passcode\":7777}}", seen["room status"]);
    }
}

public class ReplayTest
{
    // D1/J26: the replay code signs in to the replay room (C/J8), which asks for its flight; the video start calls the backend; the cockpit
    // waits until the stream is normal, then takes off and loads; the own ring pass counts in a replay; the status query is answered.
    [Fact]
    public void ReplayRoomLoadsTheCockpitOnceTheStreamIsNormal()
    {
        using var server = new ServerRun();
        server.Edit("sfs.json", "\"$Unity.mset\":", "\"$Unity.mset-off\":");
        using var p = new LivePlayer(Room.Player(server), "wait 2.5", PlayerRun.Menu, "listen SmartfoxManager.OnRingPassed", "call MainMenu MainMenu.ReplayStartClicked");
        Assert.True(server.WaitFor("\"m\":\"replayFlight\",\"p\":{\"flightID\":7}", 40000));
        var clock = Stopwatch.StartNew();
        while (!p.Do("get GameStateManager.instace.ARObjectsLoaded").Contains("True\n") && clock.ElapsedMilliseconds < 40000)
        {
            p.Do("wait 0.5");
        }
        string waiting = p.Do("wait 1") + p.Do("show");
        int mark = server.Output.Length;
        server.Type("ext 2 startreplayvideo");
        server.Type("rv 2 activestreamnormal 1");
        p.WaitFor("[scene] cockpit");
        int sent = p.Output.Length;
        p.Do("invoke Managers/SmartfoxManager SmartfoxManager.sendRingPassTime 12.5 3");
        p.WaitFor("[event] SmartfoxManager.OnRingPassed(3)", sent);
        server.Type("pub 2 $Admin.clientStatus");
        Assert.True(server.WaitFor("clientStatusResponse"));

        Assert.DoesNotContain("CockpitCanvas", waiting);
        Assert.True(server.WaitFor("action=replayVideoStart&flightId=7&sessionkey=key5555"));
        Assert.Contains("{\"m\":\"t1\",\"p\":null}", server.Output.Substring(mark));
        Assert.Contains("{\"m\":\"clientStatusResponse\",\"p\":{\"clienttype\":1,\"isleftseat\":0,\"status\":1,\"audioStatus\":0,\"videoStatus\":1,\"passcode\":5555}}", server.Output);
    }
}
