// The settings, help, tier, view, seat, cockpit-object, branding, analytics and device-check jobs (E1/J10-J12, J18, J19, J22, J23, J25;
// D1/J11; C/J15, J18, J19, J21, J22, J29, J31, J42, J49-J51, J55-J57; D2/J17, J27, J28; E2/J41, J42), through the player and the
// server stand-in. Each fixture is one start shared by its jobs; each job asserts in its own fact.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public abstract class SettingsFixture : IDisposable
{
    internal readonly ServerRun Server = new ServerRun();
    public readonly Dictionary<string, string> At = new Dictionary<string, string>();
    private protected readonly List<LivePlayer> players = new List<LivePlayer>();

    private protected LivePlayer Start(string data, string code, string password, string scene)
    {
        var p = new LivePlayer(data, Room.SignIn(code, password));
        players.Add(p);
        p.WaitFor(scene, 0, 90000);
        return p;
    }

    // A command repeated (a second apart) until its output matches; the player prints nothing when these jobs finish.
    internal static string Until(LivePlayer p, string command, string pattern, int seconds = 40)
    {
        string seen = "";
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds; p.Do("wait 1"))
        {
            if (Regex.IsMatch(seen = p.Do(command), pattern))
            {
                break;
            }
        }
        return seen;
    }

    public static string Prefs(string data) => File.ReadAllText(Path.Combine(data, "playerprefs.json"));

    public void Dispose()
    {
        players.ForEach(p => p.Dispose());
        Server.Dispose();
    }
}

// The pilot and the copilot (pro tier) meet in a branded briefing, go to the cockpit, open their settings, calibrate, share help, get
// cockpit objects, take a photo; the pilot goes on to the cockpitVR test scene's views and leaves for the briefing.
public sealed class SettingsRun : SettingsFixture
{
    const string Panel = "PilotScreen(Clone)/Panels/SettingsPanel/";

    public SettingsRun()
    {
        Server.Edit("sessions.json", "\"brand_logo_show\": \"0\", \"brand_logo_img\": \"\"", "\"brand_logo_show\": \"1\", \"brand_logo_img\": \"{base}files/media1.png\"");
        Server.Edit("sessions.json", "\"logo_url1\": \"\", \"logo_txt1\": \"LOCAL\"", "\"logo_url1\": \"{base}files/map.png\", \"logo_txt1\": \"SKY TOURS\"");
        Server.Edit("sessions.json", "config/enterprise.json", "config/gone.json");
        string data = Room.Player(Server, 1);
        LivePlayer copilot = Start(Room.Player(Server, 1), "2222", "copilot", "[scene] mission2d");
        LivePlayer pilot = Start(data, "1111", "pilot", "[scene] mission2d");
        At["header"] = pilot.Do("show BriefingCanvas/Header");
        pilot.Type("click BriefingCanvas/ReadyButton");
        foreach (LivePlayer p in players)
        {
            p.WaitFor("enable avatars", p.WaitFor("[scene] cockpit"));
        }
        At["crewReady"] = pilot.Do("get SmartfoxPublicMessages.OnCrewReady.Method");
        At["seats"] = pilot.Do("look Managers/CameraController") + copilot.Do("look Managers/CameraController");
        At["logos"] = pilot.Do("get BrandingManager.texture.width") + pilot.Do("get Managers/GameStateManager GameStateManager.logoTexture.width");

        At["settings"] = copilot.Do("click PilotScreen(Clone)/Panels/SettingsButton") + pilot.Do("click PilotScreen(Clone)/Panels/SettingsButton") + pilot.Do("show " + Panel.TrimEnd('/'));
        int mark = Server.Output.Length;
        foreach (string c in new[] { "click Altitude/Up", "click Altitude/Up", "click Altitude/Down", "press Altitude/Up", "wait 1", "lift", "press VideoLag/Down", "wait 3",
            "lift", "click VideoLag/Up", "click Units/Change" })
        {
            pilot.Do(c.Contains('/') ? c.Replace(" ", " " + Panel) : c);
        }
        Room.Wait(() => Server.Output, "\"units\":true}", mark);
        At["sent"] = Server.Output.Substring(mark);
        At["calibrated"] = pilot.Do("show " + Panel.TrimEnd('/'));
        At["followed"] = Until(copilot, "show " + Panel.TrimEnd('/'), "metric");
        Server.Type("pub 1 follower_compass {\"follower_compass\":7}");
        At["follower"] = Until(pilot, "get DroneSettings.magnetic_declination_follower", "\n7");

        At["ptt"] = pilot.Do($"click {Panel}PushToTalk/Toggle") + pilot.Do($"show {Panel}PushToTalk");
        At["gps"] = pilot.Do($"click {Panel}ShareGPSButton") + pilot.Do($"call {Panel}ShareGPSButton/Icon Image.get_color") +
            pilot.Do($"call {Panel}ShareGPSButton Button.Select") + pilot.Do($"call {Panel}ShareGPSButton/Icon Image.get_color");
        At["tier"] = pilot.Do($"click {Panel}TierToggle") + pilot.Do($"call {Panel}TierToggle Image.get_sprite") + pilot.Do("get ConfigLoader.standardMode");
        At["prefs"] = Prefs(data);
        Server.Type("rv 1 appmode 2");
        At["tierBack"] = Until(pilot, "get ConfigLoader.currentConfig", "\n2\n") + Prefs(data);
        Server.Type("rv 1 appmode 1");
        At["tierBack"] += Until(pilot, "get ConfigLoader.currentConfig", "\n1\n") + pilot.Do("get ConfigLoader.standardMode");

        mark = Server.Output.Length;
        pilot.Do("key h");
        At["helpShared"] = Until(copilot, "show PilotScreen(Clone)/Help", "HelpPanel") + Server.Output.Substring(mark);
        copilot.Do("click PilotScreen(Clone)/Help/HelpPanel/CloseButton");
        At["helpClosed"] = Until(pilot, "show PilotScreen(Clone)/Help/HelpPanel", "not found");

        const string Robot = "{\"id\":\"r1\",\"object\":\"cholera\",\"parentId\":\"\",\"color\":\"#FF0000FF\",\"position\":[1.0,2.0,3.0],\"rotation\":[0.0,90.0,0.0]," +
            "\"scale\":0.5,\"enabled\":true}";
        Server.Type("rv 1 cockpitobjects {\"objects\":[" + Robot + "]}");
        At["objects"] = Until(pilot, "look CockpitObjects/cholera(Clone)", "position \\(") + pilot.Do("get CockpitObjects/cholera(Clone) MeshRenderer.material.color");
        Server.Type("rv 1 cockpitobjects {\"objects\":[" + Robot + ",{\"id\":\"h1\",\"object\":\"leftHand\",\"parentId\":\"r1\",\"color\":\"#00FF00FF\"," +
            "\"position\":[0.0,1.0,0.0],\"rotation\":[0.0,0.0,0.0],\"scale\":1.0,\"enabled\":true}]}");
        At["objects"] += Until(pilot, "look CockpitObjects/cholera(Clone)/leftHand(Clone)", "position \\(");
        Server.Type("rv 1 cockpitobjects {\"objects\":[{\"id\":\"r1\",\"object\":\"cholera\",\"parentId\":\"\",\"color\":\"#0000FFFF\",\"position\":[1.0,2.0,3.0]," +
            "\"rotation\":[0.0,90.0,0.0],\"scale\":2.0,\"enabled\":false}]}");
        At["hidden"] = Until(pilot, "show CockpitObjects", "(?s)^(?!.*  cholera)");
        // A parent and its child new in one update; then two quick updates of one new object.
        const string Pose = "\"color\":\"#00FF00FF\",\"rotation\":[0.0,0.0,0.0],\"scale\":1.0,\"enabled\":true,\"position\":[0.0,";
        Server.Type("rv 1 cockpitobjects {\"objects\":[{\"id\":\"r2\",\"object\":\"choleraHands\",\"parentId\":\"\"," + Pose + "0.0,0.0]}," +
            "{\"id\":\"h2\",\"object\":\"leftHand\",\"parentId\":\"r2\"," + Pose + "1.0,0.0]}]}");
        At["pending"] = Until(pilot, "show CockpitObjects", "choleraHands\\(Clone\\)\\s+leftHand", 5);
        foreach (string y in new[] { "1.0", "2.0" })
        {
            Server.Type("rv 1 cockpitobjects {\"objects\":[{\"id\":\"w3\",\"object\":\"rightWrist\",\"parentId\":\"\"," + Pose + y + ",0.0]}]}");
        }
        At["pending"] += Until(pilot, "look CockpitObjects/rightWrist(Clone)", "position \\(0.00, 2.00", 5) + pilot.Do("show CockpitObjects");

        pilot.Do("click PilotScreen(Clone)/Panels/RightPanel/PhotoButton(Clone)/TakePhoto");

        const string Fp = "VRCockpit/FirstPerson/", Group = Fp + "ScreenHoming/ScreenRotation/ScreenGroup";
        At["3d"] = pilot.Do("scene cockpitVR") + pilot.Do("wait 0.3") + pilot.Do("show VRCockpit");
        mark = Server.Output.Length;
        At["fpv"] = pilot.Do("click VRCockpit/CockpitChangeButton") + pilot.Do("show VRCockpit") + pilot.Do("show cockpitForAvatars(Clone)") + pilot.Do("look VRCockpit/FirstPerson");
        string Action(string field, string value) => pilot.Do($"action {Fp.TrimEnd('/')} FirstPersonCockpitController.{field}ActionReference {value}");
        At["depth"] = Action("trackpad", "0 0.1") + Action("pressTrackpad", "1") + pilot.Do("wait 0.3") + Action("trackpad", "0 0.4") + pilot.Do("look " + Group);
        At["home"] = pilot.Do("wait 5") + pilot.Do("look " + Group) + Action("pressTrackpad", "0");
        At["again"] = Action("pressTrackpad", "1") + pilot.Do("wait 0.3") + Action("trackpad", "0 0.3") + pilot.Do("look " + Group) + Action("pressTrackpad", "0");
        Server.Type("pub 1 pt_cur {\"p\":0.0,\"t\":-10.0,\"r\":0.0,\"y\":20.0}");
        At["tiltPan"] = Until(pilot, $"look {Fp}ScreenHoming/ScreenRotation", "rotation \\(350.00, 20.00");
        At["zoom"] = pilot.Do("call VRCockpit/SizeSlider Slider.set_value 0.5") + pilot.Do($"look {Group}/Screen");
        At["back"] = pilot.Do("click VRCockpit/CockpitChangeButton") + pilot.Do("wait 0.3") + pilot.Do("show VRCockpit") + pilot.Do("show cockpitForAvatars(Clone)") +
            Server.Output.Substring(mark);
        pilot.Do("click VRCockpit/CockpitButtons/ExitButton");
        pilot.WaitFor("[scene] mission2d", pilot.Output.LastIndexOf("[scene] cockpit", StringComparison.Ordinal));
        At["pilot"] = pilot.Output;
    }
}

public class SettingsTests : IClassFixture<SettingsRun>
{
    readonly Dictionary<string, string> at;

    public SettingsTests(SettingsRun run) => at = run.At;

    // E1/J10, D1/J11: altitude taps and a 1 s hold step by 1 ft, the video lag stops at 0.2, units change; each is sent as
    // compass_lag and the copilot's panel follows; follower_compass sets the follower declination.
    [Fact]
    public void CalibrationIsSharedAndFollowed()
    {
        Assert.Contains("\"compass\":3,\"arAlt\":151,\"units\":false", at["sent"]);
        Assert.Contains("\"compass\":3,\"arAlt\":152,\"units\":false", at["sent"]);
        Assert.Contains("\"arAlt\":155,", at["sent"]);
        Assert.Contains("\"video_lag\":0.20000000298023224,", at["sent"]);
        Assert.Matches("\"video_lag\":0.3[0-9]*,\"compass\":3,\"arAlt\":\\d+,\"units\":true", at["sent"]);
        Assert.Matches("VideoLag\\s+Value \"0.3\"[\\s\\S]*Units\\s+Value \"metric\"", at["calibrated"]);
        Assert.Matches("Altitude\\s+Value \"[\\d.]+m\"[\\s\\S]*VideoLag\\s+Value \"0.3\"[\\s\\S]*Value \"metric\"", at["followed"]);
        Assert.Contains("\n7", at["follower"]);
    }

    // E1/J11, E1/J12: push-to-talk shows ON and is saved; the GPS icon turns on (green), then highlighted (cyan), and is saved.
    [Fact]
    public void PushToTalkAndLocationSharingAreSaved()
    {
        Assert.Contains("Value \"ON\"", at["ptt"]);
        Assert.Matches("RGBA\\(0.000, 1.000, 0.000, 1.000\\)[\\s\\S]*RGBA\\(0.000, 1.000, 1.000, 1.000\\)", at["gps"]);
        Assert.Contains("\"pushtotalk\": 1", at["prefs"]);
        Assert.Contains("\"location\": 1", at["prefs"]);
    }

    // C/J49: the config shows the settings button to both pilots; its click opens the panel.
    [Fact]
    public void SettingsButtonOpensThePanel()
    {
        Assert.Contains("push to talk False", at["settings"]);
        Assert.Matches("SettingsPanel\\s+CloseButton[\\s\\S]*Altitude\\s+Value \"150 ft\"", at["settings"]);
    }

    // C/J22: the tier toggle switches from pro to basic through ConfigLoader.ChangeConfig, which saves it; the room's appmode saves a tier
    // whose download failed, and pro again leaves the standard mode.
    [Fact]
    public void TierToggleSwitchesToBasic()
    {
        Assert.Matches("config changes 0[\\s\\S]*ok basic_on[\\s\\S]*\nTrue", at["tier"]);
        Assert.Contains("\"config\": 0", at["prefs"]);
        Assert.Matches("\"config\": 2[\\s\\S]*\nFalse", at["tierBack"]);
    }

    // C/J50: H opens the pilot's help and the copilot's; the copilot's close closes the pilot's.
    [Fact]
    public void HelpPanelIsSharedWithTheCrew()
    {
        Assert.Contains("{\"m\":\"help\",\"p\":{\"active\":1}}", at["helpShared"]);
        Assert.Contains("HelpPanel", at["helpShared"]);
        Assert.Contains("not found", at["helpClosed"]);
    }

    // E1/J22: the left and right seats of the camera rig.
    [Fact]
    public void SeatsPlaceTheCameraRig()
    {
        Assert.Matches("position \\(0.00, 0.46, -0.37\\)[\\s\\S]*position \\(0.72, 0.46, -0.37\\)", at["seats"]);
    }

    // E1/J25: objects come from the serialized prefabs (no catalog), with pose, scale and colour, a child under its parent id; an
    // update hides one; a child new with its parent goes under it, and an object updated while it loads is made once, as last sent.
    [Fact]
    public void CockpitObjectsFollowTheRoomVariable()
    {
        Assert.Contains("position (1.00, 2.00, 3.00) rotation (0.00, 90.00, 0.00) scale (0.50, 0.50, 0.50)", at["objects"]);
        Assert.Contains("position (0.00, 1.00, 0.00)", at["objects"]);
        Assert.Contains("RGBA(1.000, 0.000, 0.000, 1.000)", at["objects"]);
        Assert.DoesNotContain("  cholera", at["hidden"]);
        Assert.Matches("choleraHands\\(Clone\\)\\s+leftHand\\(Clone\\)", at["pending"]);
        Assert.Contains("position (0.00, 2.00, 0.00)", at["pending"]);
        Assert.Single(Regex.Matches(at["pending"].Substring(at["pending"].LastIndexOf("> show")), "rightWrist"));
        Assert.DoesNotContain("same key", at["pilot"]);
    }

    // C/J29: the logo and the session logo load from the server; the briefing header is the session's text.
    [Fact]
    public void BrandingLoadsTheLogos()
    {
        Assert.Contains("Header \"SKY TOURS\"", at["header"]);
        Assert.Equal(2, Regex.Matches(at["logos"], "\n[1-9]\\d*\n").Count);
    }

    // C/J56: collection starts before the first event; the briefing, the cockpit and a photo are recorded.
    [Fact]
    public void AnalyticsRecordsTheEvents()
    {
        Assert.Matches("data collection started[\\s\\S]*event: briefingRoom[\\s\\S]*event: cockpit[\\s\\S]*event: imageCapture", at["pilot"]);
        Assert.DoesNotContain("no consent", at["pilot"]);
    }

    // C/J42: the briefing's CrewReady handler goes with the briefing.
    [Fact]
    public void BriefingLeavesNoCrewReadyHandler()
    {
        Assert.DoesNotContain("OnReadyClickRemote", at["crewReady"]);
    }

    // E1/J18: the button swaps the 3D cockpit (the model too) for the first-person screen with its mode button and size slider, and back,
    // which sends pt_reset.
    [Fact]
    public void CockpitSwitchesBetween3DAndFirstPerson()
    {
        Assert.Matches("Cockpit3D[\\s\\S]*CockpitChangeButton", at["3d"]);
        Assert.DoesNotContain("FirstPerson", at["3d"]);
        Assert.DoesNotContain("SizeSlider", at["3d"]);
        Assert.Matches("FirstPerson\\s+ScreenModeButton[\\s\\S]*SizeSlider", at["fpv"]);
        Assert.DoesNotContain("Cockpit3D", at["fpv"]);
        Assert.Contains("not found", at["fpv"]);
        Assert.Contains("Cockpit3D", at["back"]);
        Assert.Contains("\ncockpitForAvatars(Clone)\n", at["back"]);
        Assert.Contains("{\"m\":\"pt_reset\",\"p\":null}", at["back"]);
    }

    // E1/J19: the pilot's seat, the trackpad moves the screen back 3 and homes it after 5 s, a new drag moves it from home; pt_cur
    // with y turns it; the zoom scales it.
    [Fact]
    public void FirstPersonScreenIsPlaced()
    {
        Assert.Contains("position (0.00, 0.17, -0.20)", at["fpv"]);
        Assert.Contains("position (0.00, 0.00, -10.80)", at["depth"]);
        Assert.Contains("position (0.00, 0.00, -7.80)", at["home"]);
        Assert.Contains("position (0.00, 0.00, -6.80)", at["again"]);
        Assert.Contains("rotation (350.00, 20.00, 0.00)", at["tiltPan"]);
        Assert.Contains("scale (4.50, 4.50, 4.50)", at["zoom"]);
    }

    // E1/J23: a pilot's exit goes back to the briefing.
    [Fact]
    public void PilotLeavesForTheBriefing()
    {
        Assert.Contains("Change StateMissionRoom", at["pilot"]);
    }
}

// A public observer (3D, crew help 1 closed before) in the 3D briefing, then in the cockpit that the server starts: the briefing's
// extras, seat changes, the role and mode visibility, crew help; the observer leaves.
public sealed class ViewsRun : SettingsFixture
{
    const string Crew = "CrewScreen(Clone)/Panels/";

    public ViewsRun()
    {
        Server.Edit("sessions.json", "\"key3333\", \"started\": 0", "\"key3333\", \"started\": 1");
        Server.Edit("sessions.json", "\"pilotType\": \"observer\", \"seat_role\": \"BACK\"", "\"pilotType\": \"pilot_observer\", \"seat_role\": \"BACK\"");
        string data = Room.Player(Server, 1);
        File.WriteAllText(Path.Combine(data, "playerprefs.json"), Prefs(data).Replace("}", ", \"crewhelp\": 2}"));
        LivePlayer observer = Start(data, "3333", "observer", "[scene] mission at");
        At["mission3d"] = observer.Do("show");
        Server.Type("rv 1 isCockpit true");
        observer.WaitFor("enable avatars", observer.WaitFor("[scene] cockpit"));
        At["observer"] = observer.Do("show CrewScreen(Clone)");
        At["crewHelp"] = observer.Do($"click {Crew}ObserverCrew(Clone)/CrewHelp2/Screen/CloseButton") + observer.Do($"show {Crew}ObserverCrew(Clone)") + Prefs(data);
        At["moved"] = observer.Do("look Managers/CameraController") + observer.Do("hold mouse0") + observer.Do("release mouse0") +
            Until(observer, "look Managers/CameraController", "-0.50, 0.90, -1.60");
        observer.Type("click CrewScreen(Clone)/CockpitButtons/ExitButton");
        At["quit"] = observer.Exited(20000).ToString();
    }
}

public class ViewsTests : IClassFixture<ViewsRun>
{
    readonly Dictionary<string, string> at;

    public ViewsTests(ViewsRun run) => at = run.At;

    // D2/J28: the 3D briefing gives a public observer the observer seat and the crew panel (not the first-time crew help).
    [Fact]
    public void MissionBriefingPlacesTheObserverExtras()
    {
        Assert.Contains("\nObserverSeat(Clone)", at["mission3d"]);
        Assert.Contains("\nObserverCrew(Clone)", at["mission3d"]);
        Assert.DoesNotContain("Welcome to the crew", at["mission3d"]);
    }

    // C/J55: presets are hidden for the observer; the second help button in free flight; the seat's label is loaded for a 3D
    // observer, its markers stay off for a public one, and its controller hint is off on this platform (macos).
    [Fact]
    public void VisibilityFollowsRoleModeAndPlatform()
    {
        Assert.Contains("LiveButton", at["observer"]);
        Assert.DoesNotContain("Presets", at["observer"]);
        Assert.Contains("HelpButton [", at["observer"]);
        Assert.DoesNotContain("HelpButton2", at["observer"]);
        Assert.Contains("SeatLabel(Clone)", at["observer"]);
        Assert.DoesNotContain("SeatMarkers", at["observer"]);
        Assert.DoesNotContain("ControllerHint", at["observer"]);
        Assert.DoesNotContain("SettingsButton", at["observer"]);
    }

    // C/J51: with help 1 closed before, only crew help 2 shows; closing it saves 3.
    [Fact]
    public void CrewHelpShowsTheNextScreenOnly()
    {
        Assert.DoesNotContain("Crew help 1", at["observer"]);
        Assert.Contains("Crew help 2", at["observer"]);
        Assert.DoesNotContain("Crew help", at["crewHelp"].Substring(at["crewHelp"].IndexOf("> show", StringComparison.Ordinal)));
        Assert.Contains("\"crewhelp\": 3", at["crewHelp"]);
    }

    // D2/J27, E1/J22: the observer sits in the back seat; Fire1 moves the rig to the next two-seat point.
    [Fact]
    public void ObserverChangesSeatsOnFire1()
    {
        Assert.Matches("position \\(0.31, 0.82, -1.14\\)[\\s\\S]*position \\(-0.50, 0.90, -1.60\\)", at["moved"]);
    }

    // E1/J23: an observer's exit quits.
    [Fact]
    public void ObserverExitQuits()
    {
        Assert.Equal("True", at["quit"]);
    }

}

// The pilot in basic mode with the gimbal help, straight to the cockpit; then the developer tools and the telemetry replay.
public sealed class DevToolsRun : SettingsFixture
{
    public DevToolsRun()
    {
        Server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        Server.Edit("sessions.json", "\"enterprise_mode\": \"PRO\"", "\"enterprise_mode\": \"BASIC\"");
        Server.Edit("files/config/pro.json", "\"help\": \"drone\"", "\"help\": \"gimbal\"");
        string data = Room.Player(Server, 1);
        LivePlayer pilot = Start(data, "1111", "pilot", "[scene] cockpit");
        pilot.WaitFor("enable avatars");
        At["basic"] = pilot.Do("show PilotScreen(Clone)") + pilot.Do("call PilotScreen(Clone)/BasicHelp Image.get_sprite") + Prefs(data);

        At["tools"] = pilot.Do("scene DevTools") + pilot.Do("wait 0.3") + pilot.Do("look DevToolsCanvas/LineTest/Line");
        At["focus"] = pilot.Do("click DevToolsCanvas/FocusButton") + pilot.Do("wait 0.2") + pilot.Do("call EventSystem EventSystem.get_currentSelectedGameObject") +
            pilot.Do("gamepad") + pilot.Do("click DevToolsCanvas/FocusButton") + pilot.Do("wait 0.2") + pilot.Do("call EventSystem EventSystem.get_currentSelectedGameObject");
        pilot.Do("click DevToolsCanvas/GenerateLayoutsButton");
        pilot.Do("click DevToolsCanvas/GenerateLayoutsButton");
        Server.Type("ext 1 xy {\"lng\":10.001,\"lat\":50.001,\"alt\":30.0,\"rId\":1}");
        Server.Type("pub 1 pt_cur {\"p\":90.0,\"t\":-10.0,\"r\":0.0}");
        Until(pilot, "get Telemetry RecordData.data.droneRotations.Count", "\n1\n");
        string file = Path.Combine(data, "data.json");
        At["recorded"] = pilot.Do("key c") + File.ReadAllText(file);
        pilot.Do("scene TelemetryReplay");
        Until(pilot, "get Replay PlayData.rotDataPoint", "\n1\n", 120);
        At["replayed"] = pilot.Do("key c") + File.ReadAllText(file);
    }
}

public class DevToolsTests : IClassFixture<DevToolsRun>
{
    readonly Dictionary<string, string> at;

    public DevToolsTests(DevToolsRun run) => at = run.At;

    // C/J51, C/J49: basic mode shows its first-time help once (saved) with the gimbal picture, and hides the settings button.
    [Fact]
    public void BasicModeHelpShowsOnceAndSettingsHide()
    {
        Assert.Contains("\n  BasicHelp", at["basic"]);
        Assert.Contains("ok help_basic_gimbal", at["basic"]);
        Assert.Contains("\"basicHelp\": 1", at["basic"]);
        Assert.DoesNotContain("SettingsButton", at["basic"]);
    }

    // D2/J17, E2/J42: the event bus test logs "event 1"; the line points from P1 to P2; the command buffer and texture tests run.
    [Fact]
    public void EventBusAndRenderingTestsRun()
    {
        Assert.Contains("event 1", at["tools"]);
        Assert.DoesNotContain("event 2", at["tools"]);
        Assert.Contains("rotation (0.00, 0.00, 270.00)", at["tools"]);
        Assert.DoesNotContain("Error", at["tools"]);
    }

    // C/J31: the focus helper selects the button only with a gamepad.
    [Fact]
    public void GamepadFocusSelectsTheButton()
    {
        Assert.Matches("get_currentSelectedGameObject\nok\n[\\s\\S]*ok FocusTarget", at["focus"]);
    }

    // C/J21: the generator writes its layout files beside the data folder, the same on a second run.
    [Fact]
    public void LayoutGeneratorWritesItsFiles()
    {
        string dir = AppContext.BaseDirectory.TrimEnd('/', '\\') + "_uiconfig";
        foreach (string name in new[] { "mobile_enterprise", "mobile_pro", "mobile_basic", "enterprise", "enterprisegimbal", "enterpriserobot", "standard",
            "standardgimbal", "pro", "progimbal", "customracetour" })
        {
            Assert.StartsWith("{", File.ReadAllText(Path.Combine(dir, name + ".json")));
        }
        Assert.Contains("\"mode\":\"standard\"", File.ReadAllText(Path.Combine(dir, "standard.json")));
        Assert.Contains("{\"key\":\"shared\"}", File.ReadAllText(Path.Combine(dir, "mobile_enterprise.json")));
    }

    // C/J57: C writes the recorded position and angle to data.json; PlayData replays them into the same events, recorded again.
    [Fact]
    public void TelemetryIsRecordedAndReplayed()
    {
        foreach (string file in new[] { at["recorded"], at["replayed"] })
        {
            Assert.Contains("\"dronePositions\":[{\"pos\":{\"x\":10.001,\"y\":50.001,", file);
            Assert.Contains("\"droneRotations\":[{\"pos\":{\"x\":-10.0,", file);
        }
        Assert.NotEqual(at["recorded"].Substring(at["recorded"].IndexOf('{')), at["replayed"].Substring(at["replayed"].IndexOf('{')));
    }
}

// The menu's device check (passed, then failed), a sign-in cut short and a camera sign-in with a password that needs escaping, whose
// session lists downloadable catalogs.
public sealed class MenuRun : SettingsFixture
{
    const string Check = "ResourceCheck/ResourceCanvas/";

    public MenuRun()
    {
        Server.Edit("sessions.json", "\"sessions\": [", "\"sessions\": [ { \"passcode\": \"4444\", \"password\": \"c&m era\", \"session_id\": 104, " +
            "\"session_api_key\": \"key4444\", \"started\": 1, \"in_use\": 0, \"info\": { \"roomId\": \"1\", \"pilotType\": \"camera\", \"seat_role\": \"BACK\", " +
            "\"pilotInfo\": { \"pilotId\": 14, \"nickName\": \"Camera\", \"avatar\": \"0\" }, \"downloadable\": [ { \"url\": \"{base}files/\", " +
            "\"fileName\": \"catalog_local.json\" }, { \"url\": \"{base}files/\", \"fileName\": \"catalog_gone.json\" } ] } },");
        Server.Edit("sessions.json", "\"key3333\", \"started\": 0", "\"key3333\", \"started\": 1");
        Server.Edit("sfs.json", "\"3333\", \"5555\"", "\"4444\", \"5555\"");
        string data = Server.PlayerDataDir();
        var p = new LivePlayer(data);
        players.Add(p);
        Until(p, "show ResourceCheck", "StartButton");
        p.Do($"click {Check}StartButton");
        At["passed"] = Until(p, "show ResourceCheck", "Mbps") + string.Concat(new[] { "CPU", "GPU", "Memory", "Bandwidth" }.Select(r => p.Do($"call {Check}{r}/Check Image.get_color")));
        At["passedPrefs"] = Prefs(data);
        At["done"] = p.Do($"click {Check}DoneButton") + p.Do("show ResourceCheck");
        Server.Edit("http.json", "\"asset_filename\": \"image_10mb.png\"", "\"asset_filename\": \"image_gone.png\"");
        p.Do("click MainCanvas/Menu/DeviceCheckButton");
        p.Do($"click {Check}StartButton");
        At["failed"] = Until(p, "get DroneSettings.videoQuality", "\n3\n") + p.Do($"call {Check}Bandwidth/Check Image.get_color") + Prefs(data);

        p.Type(Room.SignIn("3333", "observer"));
        p.WaitFor("OnLoginError");
        At["observer"] = p.Do("get DroneSettings.isObserver");
        p.Do("click WaitingCanvas/ExitButton");
        p.WaitFor("[scene] MenuPC", p.Output.LastIndexOf("[scene] WaitingScreen", StringComparison.Ordinal));
        p.Type(Room.SignIn("4444", "c&m era"));
        p.WaitFor("OnLogin ", p.WaitFor("userType read CAMERA_OBSERVER"));
        At["camera"] = p.Do("get DroneSettings.isObserver");
        p.WaitFor("cannot load catalog");
        At["menu"] = p.Output;
    }
}

public class MenuTests : IClassFixture<MenuRun>
{
    readonly MenuRun run;

    public MenuTests(MenuRun run) => this.run = run;

    // C/J15: after the version check the device check opens with CPU, GPU and memory rated; Start measures the stand-in's test file in
    // Mbps and saves the video quality; Done closes it; a test file that is not served fails: red, quality 3, saved.
    [Fact]
    public void DeviceCheckRatesAndMeasures()
    {
        Assert.Matches("BandwidthText \"\\d+Mbps\"", run.At["passed"]);
        Assert.DoesNotContain("RGBA(0.500", run.At["passed"]);
        Assert.Contains("\"VideoQuality\": 1", run.At["passedPrefs"]);
        Assert.DoesNotContain("\n  ResourceCanvas", run.At["done"]);
        Assert.Contains("RGBA(1.000, 0.000, 0.000, 1.000)", run.At["failed"]);
        Assert.Contains("\"VideoQuality\": 3", run.At["failed"]);
    }

    // C/J18: an observer's sign-in left in the waiting room, then a camera user whose password needs escaping: the request is escaped,
    // and the camera user is not an observer.
    [Fact]
    public void WaitingRoomEscapesAndCameraIsNoObserver()
    {
        Assert.Contains("True", run.At["observer"]);
        Assert.Contains("checkpasscodewithpassword&code=4444&pwd=c%26m%20era", run.Server.Output);
        Assert.Contains("\nFalse", run.At["camera"]);
    }

    // C/J19: the session's catalogs load in turn from the server; the one it does not serve fails.
    [Fact]
    public void DownloadableCatalogsLoadInTurn()
    {
        Assert.Matches("loaded catalog http://127.0.0.1:\\d+/files/StandaloneOSX/catalog_local.json[\\s\\S]*cannot load catalog [^\n]*catalog_gone.json", run.At["menu"]);
    }
}

public class MenuSamplesTests
{
    // C/J15, C/J56: --lowstream gives video quality 2; a replay start is recorded.
    [Fact]
    public void LowStreamAndReplayAnalytics()
    {
        using var server = new ServerRun();
        string[] s = PlayerRun.RunWith(new[] { "--lowstream" }, server.PlayerDataDir(), "wait 3", "call ResourceCheck ResourceCheck.StartBandwidthTest", "wait 4",
            "get DroneSettings.videoQuality", "call MainMenu MainMenu.ReplayStartClicked", "wait 1");
        Assert.Contains("\n2", s[4]);
        Assert.Contains("Analytics event: replayStart", string.Concat(s));
    }

    // E2/J41: the CurvedUI samples: the ring fills with its texts, the colour button, the drag onto the other canvas, the object kept on
    // the surface, the gun's laser width and aim, the parallax layers.
    [Fact]
    public void CurvedUISamplesRun()
    {
        string[] s = PlayerRun.Run(PlayerRun.NewDataDir(), "scene CurvedUISamples", "show MainframeCanvas", "wait 2.6", "show MainframeCanvas",
            "get MainframeCanvas CurvedUISettings.RingFill", "click MainframeCanvas/CyanButton", "get ColorCube MeshRenderer.material.color", "drag CanvasA/Item 0 0",
            "drop", "show CanvasB", "look CanvasB/Anchor/Marker", "mouse 960 540", "hold mouse0", "look Gun/Laser", "release mouse0", "look Gun/Laser", "look Gun",
            "mouse 1060 540", "look Gun", "mouse 1920 540", "look Inventory/Front", "look Inventory/Back");
        Assert.Contains("Text \"Accesing Mainframe...\"", s[2]);
        Assert.Contains("Text \"Mainframe Active\"", s[4]);
        Assert.Contains("\n1", s[5]);
        Assert.Contains("RGBA(0.000, 1.000, 1.000, 1.000)", s[7]);
        Assert.Contains("\n  Item", s[10]);
        Assert.Contains("position (0.00, 0.00, 0.00)", s[11]);
        Assert.Contains("scale (0.75, 0.75, 10000.00)", s[14]);
        Assert.Contains("scale (0.20, 0.20, 10000.00)", s[16]);
        float Yaw(string look) => float.Parse(Regex.Match(look, "rotation \\([-\\d.]+, ([-\\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        Assert.Equal(10, Yaw(s[19]) - Yaw(s[17]), 1);
        Assert.Contains("position (50.00, 0.00, 0.00)", s[21]);
        Assert.Contains("position (-50.00, 0.00, 0.00)", s[22]);
    }
}
