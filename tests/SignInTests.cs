// The sign-in jobs (C/J4, J5, J7-J11, J14, J16, J17, J18, J20; D1/J1), run through the player program against the server stand-in.
using System.IO;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Two start-up checks of the version step: the backend answering with a blocking flag, and no
/// backend reachable at all.
/// </summary>
public class VersionGateTest
{
    [Fact]
    public void FlagOneShowsTheMessageAndKeepsTheMenuClosed()
    {
        using var server = new ServerRun();
        server.Edit("http.json", "\"flag\": 0, \"msg\": \"\"", "\"flag\": 1, \"msg\": \"Please update to 2.0\"");
        // Six seconds leaves time for the clientversion request and its answer before the canvas
        // is dumped.
        string[] s = PlayerRun.Run(server.PlayerDataDir(), "wait 6", "show MainCanvas");
        Assert.Contains("ConnectingStatus \"Please update to 2.0\"", s[2]);
        // The closed menu is checked through the absence of the code-entry button.
        Assert.DoesNotContain("EnterCodeButton", s[2]);
        Assert.Contains("action=clientversion", server.Output);
    }

    [Fact]
    public void NoBackendAddsADotAndRetriesEveryFiveSeconds()
    {
        string data = PlayerRun.NewDataDir();
        File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"pv\": 1, \"privateServerSelected\": 1, \"serverip\": \"127.0.0.1:9\"}");
        // The waits place the two status reads at 2.6 s and 6.5 s after start and the two
        // join-crew calls at about 8 s, so the retry to the private address is expected only in
        // the later part of that span.
        string[] s = PlayerRun.Run(data, "wait 2.6", "show MainCanvas/ConnectingStatus", "wait 3.9", "show MainCanvas/ConnectingStatus", "wait 1.5",
            "call MainMenu MainMenu.JoinCrewClicked", "call MainMenu MainMenu.JoinCrewClicked", "wait 1", "show MainCanvas");
        Assert.Contains("ConnectingStatus \"Checking for Update.\"", s[2]);
        Assert.DoesNotContain("versioncheck", s[3]);
        Assert.Contains("ConnectingStatus \"Checking for Update.\"", s[4]);
        Assert.Contains("versioncheck http://127.0.0.1:9/", s[5]);
        // Pressing join crew twice with no backend still leaves the loading panel up, with its
        // back button nested directly beneath it.
        Assert.Contains("LoadingMenu\n    BackButton", s[9]);
    }
}

public class SignInWalkTest
{
    // Through the private-server popup, a wrong then a right password, the waiting room until the operator starts the
    // session, the session data, the SmartFox login and join, and the route to the briefing.
    [Fact]
    public void PopupCodeKeyboardWaitingRoomLoginJoinAndBriefing()
    {
        using var server = new ServerRun();
        // The session begins unstarted, so the player stays in the waiting room, polling, until
        // the test flips it below.
        server.Edit("sessions.json", "\"key1111\", \"started\": 1", "\"key1111\", \"started\": 0");
        const string popup = "Canvas/ServerSettingsPopup", entry = "MainCanvas/CodeEntry";
        // The player runs on a pool thread so this thread can watch the server log and change the
        // session while the script is still inside its closing waits.
        Task<string[]> run = Task.Run(() => PlayerRun.Run(PlayerRun.NewDataDir(termsAccepted: true), "key i",
            $"type {popup}/AddressInput {server.Address}", $"click {popup}/PrivateServerToggle", $"click {popup}/SaveButton", "wait 2.5",
            PlayerRun.Menu, "call MainMenu MainMenu.EnterCodeClicked", $"type {entry}/PasscodeInput 1111", $"type {entry}/PasswordInput wrong",
            $"click {entry}/NextButton", "wait 0.5", "show MainCanvas",
            $"type {entry}/PasswordInput pilot", $"click {entry}/NextButton", "wait 2.5", "show WaitingCanvas",
            "wait 5.5", "show WaitingCanvas", "wait 6"));
        // Blocks up to 20 s for a started-check poll for session 101; only after that is started
        // set to 1, so the earlier waiting-room dumps see status 0 and a later poll sees the
        // start.
        Assert.True(server.WaitFor("checkIsSessionStarted&session_id=101", 20000));
        server.Edit("sessions.json", "\"key1111\", \"started\": 0", "\"key1111\", \"started\": 1");
        // Result blocks until the whole script has run, and rethrows any failure from it wrapped
        // in an AggregateException.
        string[] s = run.Result;

        Assert.Contains("ConnectingStatus \"Wrong passcode or password\"", s[11]);
        Assert.Contains("PasswordInput [input \"wrong\"]", s[11]);
        Assert.Contains("[scene] WaitingScreen", s[14]);
        Assert.Contains("StatusText \"Waiting for the operator", s[15]);
        Assert.Contains("session status 0", s[16]);
        Assert.Contains("StatusText \"Waiting for the operator", s[17]);
        Assert.Contains("session started", s[18]);
        Assert.Contains("Change StateMissionRoom", s[18]);
        // A regex is used because other fields lie between these keys; .* bridges them, and \d+
        // accepts any number after the << marker.
        Assert.Matches("<< \\d+ Login .*\"zn\":\"Drone\".*\"passcode\":\"1111\",\"is_single_player\":0,\"is_right_seat\":0,\"is_observer\":0.*\"rjak\":\"rjak-local\"", server.Output);
        Assert.Matches("SetUserVariables .*\"n\":\"us\".*\"isLeft\":true,\"avatarId\":1,\"pilotId\":11,\"name\":\"Left Pilot\"", server.Output);
        Assert.Contains("JoinRoom {\"r\":1}", server.Output);
        Assert.Contains("InitUDP", server.Output);
    }
}

public class CommandLineSignInTest
{
    // --passcode signs in without the menu, --mute mutes; a cockpit room routes to the cockpit; a logout stays logged out.
    [Fact]
    public void PasscodeArgumentSignsInAndACockpitRoomOpensTheCockpit()
    {
        using var server = new ServerRun();
        // Marks the session's SmartFox room as a cockpit room, so after joining the player should
        // route to the cockpit rather than the briefing.
        server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        // RunWith passes the argument array to the player ahead of the scripted commands; the long
        // final wait follows the logout, so a late disconnect report would still land in the last
        // chunk.
        string[] s = PlayerRun.RunWith(new[] { "--passcode", "1111", "pilot", "--mute" }, server.PlayerDataDir(), "wait 4", "show WaitingCanvas", "wait 6",
            "call Managers/SmartfoxManager SmartfoxManager.OnLogoutButtonClick", "wait 17");
        Assert.Contains("\nmute\n", s[1]);
        // MainMenu.Start never running shows the menu was skipped altogether.
        Assert.DoesNotContain("MainMenu.Start", s[1]);
        Assert.Contains("StatusText \"Waiting for the operator", s[2]);
        Assert.Contains("Room IsCockpitTrue", s[3]);
        Assert.Contains("Change StateCockpit", s[3]);
        Assert.Contains("action=logincodepwd&code=1111&pwd=pilot", server.Output);
        Assert.DoesNotContain("dissconnect detect", s[5]);
    }
}

public class MenuPathsTest
{
    // Join crew (welcome first) reaches the waiting room, whose Exit goes back to the menu; a replay signs in with its
    // passcode, and SmartFox refuses a passcode its data lacks, which the waiting room shows.
    [Fact]
    public void JoinCrewExitThenReplayIsRefusedBySmartFox()
    {
        using var server = new ServerRun();
        // Dropping 5555 from the SmartFox data means the backend still accepts the replay passcode
        // while SmartFox refuses the login.
        server.Edit("sfs.json", ", \"5555\"", "");
        // With no saved creWelcome, join crew opens the welcome panel first, and its JoinButton
        // continues to the waiting room.
        string[] s = PlayerRun.Run(server.PlayerDataDir(), "wait 2.5", PlayerRun.Menu, "click MainCanvas/Menu/JoinCrewButton", "show MainCanvas",
            "click MainCanvas/CrewWelcome2D/JoinButton", "wait 2.5", "click WaitingCanvas/ExitButton", "wait 2.5",
            "call MainMenu MainMenu.ReplayStartClicked", "wait 8", "show WaitingCanvas");
        Assert.Contains("CrewWelcome2D", s[3]);
        Assert.Contains("[scene] WaitingScreen", s[5]);
        Assert.Contains("[scene] MenuPC", s[7]);
        Assert.Contains("[scene] WaitingScreen", s[9]);
        Assert.Contains("StatusText \"Invalid passcode 5555\"", s[10]);
        Assert.Contains("action=join_crew", server.Output);
        Assert.Contains("action=watchReplay", server.Output);
        Assert.Contains("action=logincodepwd&code=5555&pwd=REPLAY_PASSWORD", server.Output);
        // The refused login never gets as far as joining a room.
        Assert.DoesNotContain("JoinRoom", server.Output);
    }
}

public class MenuRefusalsTest
{
    // No replay shows its message and brings the menu back; a join-crew result 6 shows the backend's message;
    // seven quick taps unlock the simulator; code entry and back; exit quits.
    [Fact]
    public void RefusalsSimulatorUnlockNavigationAndExit()
    {
        // The replay answer now fails with success 0, and the join-crew answer becomes result 6
        // carrying a message to display.
        using var server = new ServerRun();
        server.Edit("http.json", "\"success\": 1, \"flightID\"", "\"success\": 0, \"flightID\"");
        server.Edit("http.json", "\"result\": 1, \"msg\": \"\"", "\"result\": 6, \"msg\": \"Crew is closed\"");
        const string menu = "MainCanvas/Menu";
        string data = server.PlayerDataDir();
        // Adds creWelcome 1 to the saved prefs by inserting it after each opening brace, so join
        // crew skips the welcome panel and goes straight to the backend's refusal.
        File.WriteAllText(Path.Combine(data, "playerprefs.json"), File.ReadAllText(Path.Combine(data, "playerprefs.json")).Replace("{", "{\"creWelcome\": 1, "));
        // Six taps on the cheat button leave the simulator button hidden and the seventh reveals
        // it with its dot; each sub-screen opened afterwards is left by its own back button, and
        // Exit quits before the closing show.
        string[] s = PlayerRun.Run(data, "wait 2.5", PlayerRun.Menu, "call MainMenu MainMenu.ReplayStartClicked", "wait 0.5", "show MainCanvas", "wait 2",
            "show MainCanvas/Menu", $"click {menu}/JoinCrewButton", "wait 0.5", "show MainCanvas", "click MainCanvas/LoadingMenu/BackButton",
            $"click {menu}/CheatButton", $"click {menu}/CheatButton", $"click {menu}/CheatButton", $"click {menu}/CheatButton",
            $"click {menu}/CheatButton", $"click {menu}/CheatButton", $"show {menu}", $"click {menu}/CheatButton", $"show {menu}",
            $"click {menu}/SimulatorButton", "show MainCanvas", "click MainCanvas/SimulatorMenu/BackButton",
            $"click {menu}/EnterCodeButton", "show MainCanvas", "click MainCanvas/CodeEntry/BackButton", $"click {menu}/ExitButton", "wait 1", "show");
        Assert.Contains("ConnectingStatus \"No replay available currently, try again later\"", s[4]);
        Assert.DoesNotContain("\n  Menu\n", s[4]);
        Assert.Contains("EnterCodeButton", s[6]);
        Assert.Contains("ConnectingStatus \"Crew is closed\"", s[9]);
        Assert.Contains("LoadingMenu", s[9]);
        Assert.DoesNotContain("SimulatorButton", s[17]);
        Assert.Contains("SimulatorButton [button \"Simulator\"]", s[19]);
        Assert.Contains("CheatDot", s[19]);
        Assert.Contains("SimulatorMenu", s[21]);
        Assert.DoesNotContain("\n  Menu\n", s[21]);
        Assert.Contains("CodeEntry", s[24]);
        Assert.DoesNotContain("\n  Menu\n", s[24]);
        // The last chunk ends with the quit line, and since no chunk starts with a bare show, the
        // script's final show never ran.
        Assert.EndsWith("[player] quit\n", s[^1]);
        Assert.DoesNotContain(s, x => x.StartsWith("show\n"));
    }
}

public class ServerListAndTiersTest
{
    // The server list fills the dropdown and the auto location picks its entry (sent as region_ip); the three tier
    // layouts download and the selected one (pro) applies: its startmode opens the cockpit and the stored video
    // quality (2, low) picks its video details, the only ones this layout has.
    [Fact]
    public void DropdownRegionSelectedTierAndVideoQuality()
    {
        using var server = new ServerRun();
        server.Edit("http.json", "\"threshold\": { \"normal\": 1500, \"low\": 500 } } ]",
            "\"threshold\": { \"normal\": 1500, \"low\": 500 } }, { \"domain\": \"10.0.0.2\", \"location\": \"Remote\", \"threshold\": { \"normal\": 900, \"low\": 300 } } ]");
        server.Edit("http.json", "\"ipcheck\": { \"success\": 1, \"ip\": \"127.0.0.1\" }", "\"ipcheck\": { \"success\": 1, \"ip\": \"10.0.0.2\" }");
        server.Edit("files/config/pro.json", "\"startmode\": \"briefing\"", "\"startmode\": \"cockpit\"");
        // These two renames turn high into none and medium into none2, leaving low as the only
        // quality key that matches.
        server.Edit("files/config/pro.json", "\"videodetails\": {\"high\"", "\"videodetails\": {\"none\"");
        server.Edit("files/config/pro.json", "\"medium\": {", "\"none2\": {");
        string data = server.PlayerDataDir();
        // config 1 and VideoQuality 2 are written into the prefs the same way creWelcome is in
        // MenuRefusalsTest.
        File.WriteAllText(Path.Combine(data, "playerprefs.json"), File.ReadAllText(Path.Combine(data, "playerprefs.json")).Replace("{", "{\"config\": 1, \"VideoQuality\": 2, "));
        string[] s = PlayerRun.RunWith(new[] { "--passcode", "1111", "pilot" }, data, "wait 2.5", PlayerRun.Menu, "show MainCanvas/Menu/ServerSelection", "wait 7");
        Assert.Contains("ServerSelection [dropdown \"Local|Remote\", 1]", s[2]);
        Assert.Contains("\"region_ip\":\"10.0.0.2\"", server.Output);
        // (?s) lets .* cross line breaks, so this checks that the three layout files are fetched
        // in this order.
        Assert.Matches("(?s)enterprise.json.*basic.json.*pro.json", server.Output);
        Assert.Contains("Change StateCockpit", s[3]);
        Assert.DoesNotContain("ConfigLoader", s[3]);
    }
}
