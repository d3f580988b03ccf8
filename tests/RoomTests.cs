// The room jobs (D1/J2-J6, J27-J30; C/J23-J26, J32-J34, J36, J42, J43, J54), run through the player program against the server stand-in.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// A player process driven while it runs: commands typed as the test goes, its output awaited.
sealed class LivePlayer : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();

    public LivePlayer(string dataDir, params string[] script)
    {
        var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        info.Environment["DRONE_DATA_DIR"] = dataDir;
        process = Process.Start(info);
        process.OutputDataReceived += (_, e) =>
        {
            lock (output)
            {
                output.AppendLine(e.Data);
            }
        };
        process.BeginOutputReadLine();
        Type(script);
    }

    public string Output
    {
        get
        {
            lock (output)
            {
                return output.ToString();
            }
        }
    }

    public void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            for (var clock = Stopwatch.StartNew(); line == PlayerRun.Menu && clock.ElapsedMilliseconds < 90000 && !Do(PlayerRun.VersionChecked).Contains("\nTrue\n");)
            {
                Thread.Sleep(200);
            }
            process.StandardInput.WriteLine(line);
        }
        process.StandardInput.Flush();
    }

    // The index of text in the output after from; the test fails if it doesn't come.
    public int WaitFor(string text, int from = 0, int milliseconds = 40000) => Room.Wait(() => Output, text, from, milliseconds);

    // One command and what it printed.
    public string Do(string command)
    {
        int from = Output.Length;
        Type(command, "wait 0");
        int end = WaitFor("> wait 0\n", from);
        return Output.Substring(from, end - from);
    }

    public bool Exited(int milliseconds) => process.WaitForExit(milliseconds);

    public void Dispose()
    {
        process.StandardInput.Close();
        if (!process.WaitForExit(20000))
        {
            process.Kill(true);
        }
        process.Dispose();
    }
}

static class Room
{
    public static string[] SignIn(string code, string password) => new[] { "wait 2.5", PlayerRun.Menu, "call MainMenu MainMenu.EnterCodeClicked",
        $"type MainCanvas/CodeEntry/PasscodeInput {code}", $"type MainCanvas/CodeEntry/PasswordInput {password}", "call MainMenu MainMenu.OnSubmitClicked" };

    // A player folder for this server with the given tier of the UI config (0 basic, 1 pro, 2 enterprise).
    public static string Player(ServerRun server, int config = 0)
    {
        string dir = server.PlayerDataDir();
        File.WriteAllText(Path.Combine(dir, "playerprefs.json"), $"{{\"pv\": 1, \"privateServerSelected\": 1, \"serverip\": \"{server.Address}\", \"config\": {config}}}");
        return dir;
    }

    public static int Wait(Func<string> output, string text, int from = 0, int milliseconds = 40000)
    {
        var clock = Stopwatch.StartNew();
        int at;
        while ((at = output().IndexOf(text, from, StringComparison.Ordinal)) < 0)
        {
            Assert.True(clock.ElapsedMilliseconds < milliseconds, "never printed: " + text + "\nlast printed:\n" + output()[Math.Max(0, output().Length - 3000)..]);
            Thread.Sleep(50);
        }
        return at;
    }
}

public class TwoPlayerSessionTest
{
    // The left pilot and an onsite observer ("admin", 360 video) meet in the briefing; Ready takes both to the cockpit; console-sent room
    // variables and messages reach both; the JSON menu goes round through its room variable; the drone lands; the pilot quits; the
    // session ends.
    [Fact]
    public void BriefingReadyCockpitConsoleVariablesLandingQuitAndSessionEnd()
    {
        using var server = new ServerRun();
        server.Edit("sessions.json", "\"key3333\", \"started\": 0", "\"key3333\", \"started\": 1");
        server.Edit("sessions.json", "\"nickName\": \"Observer\", \"avatar\": \"0\" }", "\"nickName\": \"admin\", \"avatar\": \"0\" }, \"main_stream\": \"THREESIXTY\"");
        using var o = new LivePlayer(Room.Player(server), Room.SignIn("3333", "observer"));
        Thread.Sleep(1000);
        using var p = new LivePlayer(Room.Player(server, 1), Room.SignIn("1111", "pilot"));
        int pm = p.WaitFor("[scene] mission2d");
        o.WaitFor("[scene] mission2d");
        string pBriefing = p.Do("show BriefingCanvas"), oBriefing = o.Do("show BriefingCanvas");
        p.Type("click BriefingCanvas/ReadyButton");
        p.WaitFor("AddLocalCustomAvatar", p.WaitFor("[scene] cockpit"));
        o.WaitFor("enable avatars", o.WaitFor("[scene] cockpit"));
        int mark = server.Output.Length;
        foreach (string line in new[] { "rv 1 dronefov {\"fovh\":70.5,\"fovv\":40.5,\"fovhzoom\":35.5,\"fovvzoom\":20.5}",
            "rv 1 refpoint {\"status\":1,\"lng\":10.001,\"lat\":50.001}", "rv 1 left_seat_pilot_type pilot", "rv 1 appmode 2", "rv 1 activeMarkerMissionId 5",
            "rv 1 scan_settings {\"cf\":1,\"pf\":0,\"av\":2,\"sp\":5,\"ais\":0,\"wpd\":0,\"pmode\":\"grid\",\"ev\":0,\"csd\":0,\"mid\":7}",
            "rv 1 arobjects {\"objects\":[{\"id\":\"a1\"}]}", "rv 1 cockpitobjects {\"objects\":[{\"id\":\"c1\"}]}", "ext 1 mapready",
            "pub 1 crewseatupdate {\"seat\":\"RIGHT\",\"sId\":98,\"avatarId\":2,\"name\":\"Crew\"}", "rv 1 control 0" })
        {
            server.Type(line);
        }
        Room.Wait(() => server.Output, "\"n\":\"headSet\"", mark);
        p.WaitFor("Reloading map data", o.WaitFor("Reloading map data", o.WaitFor(" {\"objects\":[{\"id\":\"c1\"}]}")));
        string pCockpit = p.Do("show"), oCockpit = o.Do("show");
        p.Type("click PilotScreen(Clone)/Panels/LeftPanel/JsonMenuButton(Clone)");
        o.WaitFor("\"state\":\"Clicked\"");
        int pl = p.Output.Length, ol = o.Output.Length;
        server.Type("pub 1 dronelanded");
        p.WaitFor("[scene] mission2d", pl);
        o.WaitFor("[scene] mission2d", ol);
        string pLanded = p.Do("show BriefingCanvas");
        p.Type("quit");
        Assert.True(p.Exited(20000));
        o.WaitFor("left the room", ol);
        server.Type("ext 1 crewseatupdate {\"seat\":\"0\",\"sId\":98,\"avatarId\":0,\"name\":\"\"}");
        o.Do("wait 0.5");
        string oLeft = o.Do("show BriefingCanvas");
        server.Type("pub 1 sessionend");
        o.WaitFor("[scene] MenuPC", ol);
        string oMenu = o.Do("show MainCanvas");
        string pAll = p.Output, oAll = o.Output, log = server.Output;

        // Bootstrap on joining (D1/J2), the briefing (C/J42) and Ready (C/J43).
        foreach (string sent in new[] { "\"id\":\"get_ui_state\"", "\"m\":\"settings_request\"", "\"n\":\"leftpilotstatus\",\"v\":1",
            "\"c\":\"$Unity.mset\",\"p\":{\"mId\":1,\"lId\":1,\"rId\":1}", "\"m\":\"CrewReady\"", "\"c\":\"$Unity.msetready\"", "status=1&sessionkey=key1111",
            "status=1&sessionkey=key3333" })
        {
            Assert.Contains(sent, log);
        }
        Assert.Contains("AR Light: 0.8    45   120", pAll);
        Assert.Single(Regex.Matches(pAll.Substring(0, pm), "menu \\{"));
        Assert.Matches("MissionName \"Local mission\"\\s+MissionDescription \"A mission served by the stand-in\"", pBriefing);
        Assert.Matches("LeftPilot\\s+Name \"Left Pilot\"\\s+Avatar", pBriefing);
        Assert.Contains("ReadyButton [button \"Ready\"]", pBriefing);
        Assert.Matches("LeftPilot\\s+Name \"Left Pilot\"\\s+Avatar", oBriefing);
        Assert.DoesNotContain("ReadyButton", oBriefing);

        // The cockpits by video mode, their panels from the config and the user list (C/J32-J34, C/J54, D1/J4), the cockpit flag (D1/J27).
        Assert.Matches("(?m)^WebRTCPlayer\\(Clone\\)", pCockpit);
        Assert.Matches("LeftPanel\\s+compassPrefab\\(Clone\\)\\s+yawCircle\\s+altitudePrefab\\(Clone\\)[^(]+speedPrefab\\(Clone\\)[^(]+JsonMenuButton\\(Clone\\) \\[button \"Lights\"\\]", pCockpit);
        Assert.Matches("RightPanel\\s+PhotoButton\\(Clone\\)", pCockpit);
        Assert.Matches("SettingsButton.*\n    TakeofflandButton.*\n    CameratiltButton(\n      .*)*\n    CamerazoomButton(\n      .*)*\n    ChangecontrolButton.*\n    CameraTilt", pCockpit);
        Assert.Contains("cockpitForAvatars(Clone)", pCockpit);
        Assert.Matches("ConnectionStatus\\s+Text \"connected\"", pCockpit);
        Assert.Matches("(?m)^Video360\\(Clone\\)", oCockpit);
        Assert.Matches("(?m)^WebRTCPlayer360\\(Clone\\)", oCockpit);
        Assert.DoesNotMatch("(?m)^WebRTCPlayer\\(Clone\\)", oCockpit);
        foreach (string cockpit in new[] { pCockpit, oCockpit })
        {
            Assert.Matches("UserListItem\\(Clone\\)\\s+Name \"Onsite\"\\s+UserListItem\\(Clone\\)\\s+Name \"Left Pilot\"", cockpit);
        }
        Assert.Contains("\"n\":\"isCockpit\",\"v\":true,\"p\":true", log);

        // Console-sent room variables reach their handlers in both (D1/J3), the JSON menu and the room-variable objects (D1/J30); one
        // mapready reloads the map once (C/J25).
        foreach (string applied in new[] { "FOV 70.5  40.5 zoom 35.5 20.5", "lng 10.001 lat 50.001", "Room variable scan_settings updated 7", "config changes 2",
            "5 mission markers", "arobjects {\"objects\":[{\"id\":\"a1\"}]}", " {\"objects\":[{\"id\":\"c1\"}]}",
            "menu {\"items\":[{\"id\":\"lights\",\"type\":\"button\",\"text\":\"Lights\",\"state\":\"Clicked\"}]}" })
        {
            Assert.Contains(applied, pAll);
            Assert.Contains(applied, oAll);
        }
        Assert.Contains("left pilot type pilot", pAll);
        Assert.Contains("getMissionMarker&mission_id=5", log);
        Assert.Single(Regex.Matches(pAll, "Reloading map data"));
        Assert.Single(Regex.Matches(oAll, "Reloading map data"));

        // A crew seat message (routed by name as a public message, then as an extension) names and clears the right seat; landing goes
        // to the mission (D1/J6); quitting sends the seat status and the count, then quits (D1/J29); the pilot leaving
        // clears the left seat (D1/J4); the session end goes back to code entry (D1/J6).
        Assert.Contains("MissionName \"Local mission\"", pLanded);
        Assert.Matches("RightPilot\\s+Name \"Crew\"", pLanded);
        Assert.Contains("[player] quit", pAll);
        Assert.Contains("\"n\":\"leftpilotstatus\",\"v\":0", log);
        Assert.Contains("status=0&sessionkey=key1111", log);
        Assert.Matches("LeftPilot\\s+Name \"\"\\s+RightPilot\\s+Name \"\"", oLeft);
        Assert.Contains("Reset All", oAll);
        Assert.Contains("VersionLabel", oMenu);
    }
}

public class KeepAliveTest
{
    // In a cockpit room with stereo video: a video loss shows its message; pings are answered; a lost link shows the status and the
    // network error, and 15 s without pings reconnects and rejoins, the next ping clearing the count of drops; a kick goes back to code
    // entry (D1/J2, J5, J28; C/J32, C/J36).
    [Fact]
    public void VideoMessagePongLostLinkReconnectAndKick()
    {
        using var server = new ServerRun();
        server.Edit("sfs.json", "\"$Unity.PONG\"", "\"none\"");
        server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        server.Edit("sessions.json", "\"nickName\": \"Left Pilot\", \"avatar\": \"1\" }", "\"nickName\": \"Left Pilot\", \"avatar\": \"1\" }, \"main_stream\": \"STEREO\"");
        using var p = new LivePlayer(Room.Player(server), Room.SignIn("1111", "pilot"));
        p.WaitFor("AddLocalCustomAvatar", p.WaitFor("[scene] cockpit"));
        p.Type("call WebRTCPlayerStereo(Clone) WebRTCPlayer.SetConnected false");
        string video = p.Do("show");
        Assert.True(server.WaitFor("\"c\":\"$Unity.PONG\"", 20000));
        server.Type("drop 1");
        string lost = p.Do("show CockpitCanvas");
        if (!lost.Contains("Reconnecting"))
        {
            p.WaitFor("OnConnectionLost");
            lost = p.Do("show CockpitCanvas");
        }
        p.WaitFor("OnRoomjoin", p.WaitFor("dissconnect detect", 0, 25000));
        string back = p.Do("show CockpitCanvas");
        Room.Wait(() => server.Output, "\"c\":\"$Unity.PONG\"", server.Output.Length);
        string count = p.Do("get Managers/SmartfoxManager SmartfoxManager.reconnectCount");
        server.Type("kick 2");
        p.WaitFor("[scene] MenuPC", p.WaitFor("OnConnectionLost reason kick"));
        string menu = p.Do("show MainCanvas");

        Assert.Contains("\"c\":\"$Unity.gamestate\",\"p\":{\"rId\":1}", server.Output);
        Assert.Matches("ConnectionMessage\\s+Text \"Video Reconnect\"", video);
        Assert.Matches("(?m)^WebRTCPlayerStereo\\(Clone\\)", video);
        Assert.DoesNotMatch("(?m)^WebRTCPlayer\\(Clone\\)", video);
        Assert.Matches("ConnectionStatus\\s+Text \"Reconnecting\"\\s+ConnectionMessage\\s+Text \"Network error, Please Wait\"", lost);
        Assert.Matches("ConnectionStatus\\s+Text \"connected\"", back);
        Assert.Contains("\n0\n", count);
        Assert.DoesNotContain("ConnectionMessage", back);
        Assert.Contains("VersionLabel", menu);
    }
}

public class MapRetryTest
{
    // A failed map load is tried again while the transition waits, with the loading screen up; the simulator cockpit follows (C/J23, J24, J32).
    [Fact]
    public void FailedMapLoadRetriesUntilTheSimulatorCockpitLoads()
    {
        using var server = new ServerRun();
        server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        server.Edit("sessions.json", "\"nickName\": \"Right Pilot\", \"avatar\": \"2\" }", "\"nickName\": \"Right Pilot\", \"avatar\": \"2\" }, \"simulator_mode\": \"1\"");
        server.Edit("http.json", "\"getmaps\":", "\"getmaps-off\":");
        using var p = new LivePlayer(Room.Player(server), Room.SignIn("2222", "copilot"));
        Room.Wait(() => server.Output, "getmaps&sfsRoomId=1", Room.Wait(() => server.Output, "getmaps&sfsRoomId=1") + 1);
        string loading = p.Do("show Managers/LoadingFade");
        server.Edit("http.json", "\"getmaps-off\":", "\"getmaps\":");
        p.WaitFor("[scene] cockpit");
        string cockpit = p.Do("show");

        Assert.Contains("\"zn\":\"Simulator\"", server.Output);
        Assert.Contains("loading Map failed", p.Output);
        Assert.Matches("loading2dText \"Loading \\.*\"", loading);
        Assert.Matches("(?m)^  Simulator\\(Clone\\)", cockpit);
        Assert.DoesNotContain("WebRTCPlayer", cockpit);
        Assert.Contains("CockpitCanvas", cockpit);
    }
}
