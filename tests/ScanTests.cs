// The scan, reference-point and safety jobs (E1/J17; D2/J15, J16; D1/J17, J21, J24), run through the player program against the server
// stand-in: the pilot and the copilot of a pro enterprise session (account type 0) in the desktop cockpit, whose room has a reference
// point; the console plays the drone and the operator. Each job asserts in its own fact.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

public sealed class ScanRun : IDisposable
{
    const string Right = "PilotScreen(Clone)/Panels/RightPanel/", Steps = "CockpitCanvas/ScanSteps";
    const string StepList = "[{\"id\":1,\"sub_key\":\"ALT\",\"sub_value\":100,\"sub_description\":\"Climb\"},{\"id\":2,\"sub_key\":\"CAMERA_EXPOSURE\",\"sub_value\":3,"
        + "\"sub_description\":\"Exposure\"},{\"id\":3,\"sub_key\":\"CAMERA_SCAN_DIRECTION\",\"sub_value\":1,\"sub_description\":\"Direction\"}]";
    internal readonly ServerRun Server = new ServerRun();
    readonly LivePlayer pilot, copilot;
    public readonly Dictionary<string, string> Seen = new Dictionary<string, string>();

    public ScanRun()
    {
        Server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true, \"refpoint\": {\"status\":1,\"lng\":10.0011,\"lat\":50.0012}");
        Server.Edit("sessions.json", "\"accountType\": 1", "\"accountType\": 0");
        pilot = new LivePlayer(Room.Player(Server, 2), Room.SignIn("1111", "pilot"));
        Assert.True(Server.WaitFor("\"passcode\":\"1111\""));
        copilot = new LivePlayer(Room.Player(Server, 2), Room.SignIn("2222", "copilot"));
        foreach (LivePlayer p in new[] { pilot, copilot })
        {
            p.WaitFor("mission http", p.WaitFor("[scene] cockpit"));
        }
        foreach (string e in new[] { "ScanSettingSync", "OnSettingSubTabSync", "OnScanMission", "OnScanMissionSync", "OnRadiusUpdate", "OnWindwarning", "OnWeatherReport",
            "OnCofirmLanding", "OnReturnHome", "OnBoundarySettingsSync", "OnCrewReady" })
        {
            copilot.Do("listen SmartfoxPublicMessages." + e);
        }

        // D2/J15: a mission loads, the scan is confirmed, started and stopped.
        Seen["loading"] = Step(pilot, new[] { "pub 1 missionload {\"s\":0}" }, $"show {Right}ScanButton(Clone)", "show PilotScreen(Clone)/Panels/Message");
        Seen["loaded"] = Step(pilot, new[] { "pub 1 missionload {\"s\":1}" }, $"show {Right}ScanButton(Clone)") + Until(pilot, "show PilotScreen(Clone)/Panels/Message", "Mission loaded");
        Seen["popup"] = Step(pilot, new string[0], $"click {Right}ScanButton(Clone)", "show CockpitCanvas/Popup");
        Seen["scan"] = Step(pilot, new string[0], "click CockpitCanvas/Popup/Window/YesButton", "show CockpitCanvas/Popup");
        foreach (string state in new[] { "startscan", "stopscan" })
        {
            Seen[state] = Step(copilot, new[] { "pub 1 " + state }, $"get {Right}ScanButton(Clone) ToggleButtonColor.isOn", "get DroneSettings.DisableVideoCheck");
        }

        // E1/J17: the room's point, then the pilot removes and sets it from the drone's position; the radius; the mission's scan mode.
        Seen["start"] = pilot.Do($"get {Right}ReferencePointButton(Clone) ToggleButton.isOn");
        Server.Type("ext 1 xy {\"lng\":10.0021,\"lat\":50.0017,\"alt\":30.0,\"rId\":1}");
        foreach (string change in new[] { "removed", "set" })
        {
            Seen[change] = Step(pilot, new string[0], $"click {Right}ReferencePointButton(Clone)", $"get {Right}ReferencePointButton(Clone) ToggleButton.isOn", $"show {Right}ScanButton(Clone)");
            Seen[change + " copilot"] = copilot.Do($"get {Right}ReferencePointButton(Clone) ToggleButton.isOn") + copilot.Do($"show {Right}ScanButton(Clone)");
        }
        Seen["radius"] = Step(copilot, new[] { "pub 1 circle_radius {\"cradius\":50}" }, $"get {Right}ReferencePointButton(Clone)/RadiusfText TextMeshProUGUI.text");
        Seen["mode 1"] = Step(copilot, new[] { "pub 1 scanmissionsync {\"scanMode\":1,\"mId\":4}" }, "show PilotScreen(Clone)/Panels/RightPanel", "get MissionSelection.selectedMissionId");
        Seen["mode 0"] = Step(copilot, new[] { "pub 1 scanmissionsync {\"scanMode\":0,\"mId\":5}" }, "show PilotScreen(Clone)/Panels/RightPanel");

        // D2/J16: a caller opens steps; the arrow held for a second, next; the exposure step with another's value and the user's pick, prev and
        // confirm; the direction step and close. A step-group row loaded twice calls back once.
        // The player keeps the machine's clock, so a busy machine holds the arrow longer than asked: at most the step's time less its other waits.
        var clock = Stopwatch.StartNew();
        Seen["step 1"] = Step(pilot, new string[0], $"invoke {Steps} ScanSteps.OpenScanSteps -1 Survey 0 {StepList} - -", "wait 0.2", $"show {Steps}",
            $"press {Steps}/UpButton", "wait 1", "lift", $"show {Steps}/Value", $"click {Steps}/NextButton", $"show {Steps}");
        Seen["held"] = (clock.Elapsed.TotalSeconds - 1.5).ToString(CultureInfo.InvariantCulture);
        Seen["step 2"] = Step(pilot, new string[0], $"invoke {Steps} ScanSteps.OpenScanSteps 2 Survey 1 {StepList} - -",
            $"show {Steps}");
        Seen["step 2"] += Step(pilot, new[] { "pub 1 mission_step_value {\"val\":5}" }, $"show {Steps}/Dropdown", $"press {Steps}/Dropdown", "lift",
            $"call {Steps}/Dropdown TMP_Dropdown.set_value 1", $"click {Steps}/PrevButton", $"click {Steps}/ConfirmButton");
        Seen["step 3"] = Step(pilot, new string[0], $"invoke {Steps} ScanSteps.OpenScanSteps 3 Survey 2 {StepList} - -", $"show {Steps}/Value",
            $"click {Steps}/CloseButton", "invoke CockpitCanvas/ScanStepGroups/Row StepGroupMenuItem.Load 0 Survey 0 -",
            "invoke CockpitCanvas/ScanStepGroups/Row StepGroupMenuItem.Load 1 Patrol 0 -", "click CockpitCanvas/ScanStepGroups/Row/StartButton");

        // D1/J17 and D1/J21: the drone's side and the operator send scan set-up and safety messages; the operator asks for the status.
        Seen["setup"] = Step(copilot, new[] { "pub 1 scansetsync {\"cf\":1,\"av\":2,\"sp\":3,\"ais\":0,\"wpd\":5,\"pmode\":\"grid\",\"ev\":1,\"csd\":90}",
            "pub 1 settsubsyc {\"ti\":2}", "pub 1 scanmission {\"scanMode\":\"0\",\"mId\":4,\"roomId\":1}" }, "wait 0.2");
        Seen["safety"] = Step(copilot, new[] { "pub 1 cmdstatus {\"s\":1}", "pub 1 windwarning {\"speed\":12}", "pub 1 WeatherReport {\"report\":\"rain\"}",
            "pub 1 confirm_landing", "pub 1 boundarysettingsSync {\"r\":100}", "pub 1 CrewReady", "pub 1 returnhome {\"s\":0}" }, "get SmartfoxManager.instance.isControlsEnabled");
        Seen["home"] = Step(copilot, new[] { "pub 1 returnhome {\"s\":1}" }, "get SmartfoxManager.instance.isControlsEnabled");
        Seen["status"] = Step(pilot, new[] { "pub 1 $Admin.clientStatus" }, "wait 0.5");
    }

    string Step(LivePlayer who, string[] console, params string[] commands) => Step(Server, who, console, commands);

    // Console lines (the drone's side, the operator), a second for them to arrive, then the player's commands; what the player printed
    // and the server received meanwhile.
    internal static string Step(ServerRun server, LivePlayer who, string[] console, params string[] commands)
    {
        int mark = server.Output.Length;
        foreach (string line in console)
        {
            server.Type(line);
        }
        string seen = who.Do("wait 1");
        foreach (string c in commands)
        {
            seen += who.Do(c);
        }
        return seen + who.Do("wait 0.3") + server.Output.Substring(mark);
    }

    // A command repeated until it prints the text (the warnings show one after another).
    static string Until(LivePlayer who, string command, string text)
    {
        var clock = Stopwatch.StartNew();
        string seen;
        while (!(seen = who.Do(command)).Contains(text) && clock.ElapsedMilliseconds < 30000)
        {
            who.Do("wait 0.5");
        }
        return seen;
    }

    public void Dispose()
    {
        pilot.Dispose();
        copilot.Dispose();
        Server.Dispose();
    }
}

public class ScanTests : IClassFixture<ScanRun>
{
    readonly Dictionary<string, string> seen;

    public ScanTests(ScanRun run) => seen = run.Seen;

    // E1/J17: the room variable starts the button on; a click removes the point and a second sets it at the drone's last position; the
    // echo drives both pilots' buttons and the scan button's gate; the radius label; scan mode 1 hides the button, 0 shows it (Pro).
    [Fact]
    public void ReferencePointRemovedAndSetFromTheDronePosition()
    {
        Assert.Contains("True", seen["start"]);
        Assert.Contains("{\"m\":\"refPointRemoved\",\"p\":null}", seen["removed"]);
        Assert.Matches("isOn\nFalse[\\s\\S]*ScanButton\\(Clone\\) \\[button \"Scan\", disabled\\]", seen["removed"]);
        Assert.Matches("False\n[\\s\\S]*disabled", seen["removed copilot"]);
        Assert.Contains("{\"m\":\"refPoint\",\"p\":{\"lng\":10.0021,\"lat\":50.0017}}", seen["set"]);
        Assert.Matches("isOn\nTrue[\\s\\S]*ScanButton\\(Clone\\) \\[button \"Scan\"\\]", seen["set"]);
        Assert.Matches("True\n[\\s\\S]*\\[button \"Scan\"\\]", seen["set copilot"]);
        Assert.Contains("50ft", seen["radius"]);
        Assert.Matches("RightPanel\\s+PhotoButton", seen["mode 1"]);
        Assert.Contains("selectedMissionId\n4", seen["mode 1"]);
        Assert.Contains("ReferencePointButton(Clone) [button \"Reference point\"]", seen["mode 0"]);
    }

    // D2/J15: "missionload" disables then enables the button with its warnings; a click asks in the popup, Yes sends "scan"; "startscan"
    // and "stopscan" set the button and the video check.
    [Fact]
    public void ScanConfirmedInThePopupAndSetByTheDrone()
    {
        Assert.Contains("ScanButton(Clone) [button \"Scan\", disabled]", seen["loading"]);
        Assert.Contains("Text \"Loading mission\"", seen["loading"]);
        Assert.Contains("ScanButton(Clone) [button \"Scan\"]", seen["loaded"]);
        Assert.Contains("Text \"Mission loaded\"", seen["loaded"]);
        Assert.Matches("Window\\s+Text \"Start Scan \\?\"\\s+YesButton", seen["popup"]);
        Assert.DoesNotContain("\"m\":\"scan\"", seen["popup"]);
        Assert.Contains("{\"m\":\"scan\",\"p\":null}", seen["scan"]);
        Assert.DoesNotContain("Window", seen["scan"].Substring(seen["scan"].IndexOf("> show")));
        Assert.Matches("isOn\nTrue\n[\\s\\S]*DisableVideoCheck\nTrue", seen["startscan"]);
        Assert.Matches("isOn\nFalse\n[\\s\\S]*DisableVideoCheck\nFalse", seen["stopscan"]);
    }

    // D2/J16: "STEP i/n" with the value by type; a held arrow steps about 5 a second and its release sends the value; next and prev send
    // their messages and hide; another's value moves the dropdown without an echo, the user's pick is sent; confirm and close call back
    // with the step id; a row loaded twice calls back once.
    [Fact]
    public void ScanStepEditedSentAndCalledBack()
    {
        string one = seen["step 1"], two = seen["step 2"], three = seen["step 3"];
        Assert.Matches("Header \"Survey\"\\s+ScanCount \"STEP 1/3\"\\s+StepName \"ALT\"\\s+Description \"Climb\"\\s+Value \"100 ft\"", one);
        int value = int.Parse(Regex.Match(one, "/Value\nValue \"(\\d+) ft\"").Groups[1].Value);
        Assert.InRange(value, 104, 101 + (int)(double.Parse(seen["held"], CultureInfo.InvariantCulture) * 5));
        Assert.Contains($"{{\"m\":\"mission_step_value\",\"p\":{{\"val\":{value}}}}}", one);
        Assert.Contains("{\"m\":\"mission_next_step\",\"p\":null}", one);
        Assert.DoesNotContain("NextButton", one.Substring(one.LastIndexOf("> show")));
        Assert.Matches("ScanCount \"STEP 2/3\"[\\s\\S]*PreviousStep\\s+Text \"ALT\"\\s+Dropdown \\[dropdown \"-3\\|-2\\|-1\\|0\\|\\+1\\|\\+2\\|\\+3\", 3\\]", two);
        Assert.Contains("Dropdown [dropdown \"-3|-2|-1|0|+1|+2|+3\", 5]", two);
        Assert.DoesNotContain("\"val\":5", two);
        Assert.Contains("{\"m\":\"mission_step_value\",\"p\":{\"val\":1}}", two);
        Assert.Contains("{\"m\":\"mission_prev_step\",\"p\":null}", two);
        Assert.Contains("[confirm] 2", two);
        Assert.Contains("Value \"Backward\"", three);
        Assert.Contains("[closed] 3", three);
        Assert.Single(Regex.Matches(three, "\\[callback\\]"));
        Assert.Contains("[callback] 1", three);
    }

    // D1/J17: scan and mission set-up messages raise their events with their values.
    [Fact]
    public void ScanSetUpMessagesRaiseTheirEvents()
    {
        Assert.Contains("[event] SmartfoxPublicMessages.OnRadiusUpdate(50)", seen["radius"]);
        Assert.Contains("[event] SmartfoxPublicMessages.OnScanMissionSync(1, 4)", seen["mode 1"]);
        Assert.Contains("[event] SmartfoxPublicMessages.ScanSettingSync(1, 2, 3, 0, 5, grid, 1, 90)", seen["setup"]);
        Assert.Contains("[event] SmartfoxPublicMessages.OnSettingSubTabSync(2)", seen["setup"]);
        Assert.Contains("[event] SmartfoxPublicMessages.OnScanMission(0, 4, 1)", seen["setup"]);
    }

    // D1/J21: the safety messages raise their events; a return home with s=1 (not 0) disables the controls.
    [Fact]
    public void SafetyMessagesRaiseTheirEventsAndReturnHomeDisablesControls()
    {
        foreach (string e in new[] { "OnWindwarning()", "OnWeatherReport()", "OnCofirmLanding()", "OnBoundarySettingsSync({\"r\":100})", "OnCrewReady()", "OnReturnHome(0)" })
        {
            Assert.Contains("[event] SmartfoxPublicMessages." + e, seen["safety"]);
        }
        Assert.Contains("isControlsEnabled\nTrue", seen["safety"]);
        Assert.Contains("[event] SmartfoxPublicMessages.OnReturnHome(1)", seen["home"]);
        Assert.Contains("isControlsEnabled\nFalse", seen["home"]);
    }

    // D1/J24: in the cockpit each client answers the operator's status query with its seat, state, video and passcode.
    [Fact]
    public void CockpitClientsAnswerTheStatusQuery()
    {
        Assert.Contains("{\"m\":\"clientStatusResponse\",\"p\":{\"clienttype\":0,\"isleftseat\":1,\"status\":1,\"audioStatus\":0,\"videoStatus\":1,\"passcode\":1111}}", seen["status"]);
        Assert.Contains("{\"m\":\"clientStatusResponse\",\"p\":{\"clienttype\":0,\"isleftseat\":0,\"status\":1,\"audioStatus\":0,\"videoStatus\":1,\"passcode\":2222}}", seen["status"]);
    }
}
