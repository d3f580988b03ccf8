// The XR, haptics, glove, pointer, drawing, tool bar, tab and toggle jobs (E2/J17-J27, J30-J32; E1/J24; D1/J13; C/J35), run through
// the player program against the server stand-in.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// The left pilot (pro tier) and the copilot (basic tier) in the cockpit, shared by the cockpit jobs.
public sealed class XrCockpitRun : IDisposable
{
    internal ServerRun Server { get; } = new ServerRun();
    internal LivePlayer Pilot { get; }
    internal LivePlayer Copilot { get; }

    public XrCockpitRun()
    {
        Server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        Pilot = Xr.SignIn(Server, 1, "1111", "pilot");
        Copilot = Xr.SignIn(Server, 0, "2222", "copilot");
        Pilot.WaitFor("AddLocalCustomAvatar", Pilot.WaitFor("[scene] cockpit"));
        Copilot.WaitFor("AddLocalCustomAvatar", Copilot.WaitFor("[scene] cockpit"));
    }

    public void Dispose()
    {
        Pilot.Dispose();
        Copilot.Dispose();
        Server.Dispose();
    }
}

static class Xr
{
    public const string Rig = "Managers/CameraController/XROrigin", Panel = "CockpitCanvas/VideoPanel", Bar = "CockpitCanvas/ToolBar";

    // A player of this server with the given config tier, signing in once its menu is up (however long the start takes).
    public static LivePlayer SignIn(ServerRun server, int config, string code, string password)
    {
        var player = new LivePlayer(Room.Player(server, config));
        player.WaitFor("[scene] MenuPC");
        player.Type(Room.SignIn(code, password));
        return player;
    }

    // Lines typed together, one frame apart, and what they printed.
    public static string Do(LivePlayer p, params string[] lines)
    {
        int from = p.Output.Length;
        p.Type(lines.Append("wait 0").ToArray());
        int end = p.WaitFor("> wait 0\n", from);
        return p.Output.Substring(from, end - from);
    }

    // The answers that commands printed in an output (what a call or get printed right after its line), command by command.
    public static string[] Answers(string output, params string[] commands) => commands.SelectMany(command =>
        Regex.Matches(output, "> " + Regex.Escape(command) + "\n(.*)\n").Select(m => m.Groups[1].Value)).ToArray();

    // "(x, y, z)" as printed.
    public static Vector3 Vector(string text)
    {
        float[] v = Regex.Matches(text, "-?[\\d.]+").Select(m => float.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(v[0], v[1], v[2]);
    }

    // A command repeated until its output passes the check (or 15 s pass); its last output.
    public static string Until(LivePlayer p, string command, Func<string, bool> check)
    {
        var clock = Stopwatch.StartNew();
        string output;
        while (!check(output = Do(p, command)) && clock.ElapsedMilliseconds < 15000)
        {
            Thread.Sleep(100);
        }
        return output;
    }
}

public class XrCockpitTests : IClassFixture<XrCockpitRun>
{
    readonly XrCockpitRun run;

    public XrCockpitTests(XrCockpitRun run) => this.run = run;

    // E2/J17, C/J35: a connected controller loads its model and line; a trigger hands the laser to its hand; edges, buttons and axes
    // read as pressed; both hands hide while the window is unfocused; a disconnect unloads the model.
    [Fact]
    public void ControllersLoadModelsTakeTheLaserReadButtonsAndHideUnfocused()
    {
        LivePlayer p = run.Pilot;
        string ray(string hand) => $"call {Xr.Rig}/{hand} XRRayInteractor.get_enabled";
        string rig(string query) => $"call {Xr.Rig} XRManager.{query}";
        string connected = Xr.Do(p, "xr right connect", "xr left connect", $"show {Xr.Rig}", ray("RightHand"), ray("LeftHand"));
        string left = Xr.Do(p, "xr left press trigger", rig("GetLeftDown PrimaryIndexTrigger"), rig("GetLeftDown PrimaryIndexTrigger"), ray("LeftHand"),
            ray("RightHand"));
        string right = Xr.Do(p, "xr left release trigger", "xr right press trigger", "xr right press menu", "xr right axis 0.5 -0.25", ray("RightHand"),
            ray("LeftHand"), rig("GetRight Menu"), rig("GetRightAxis"), "xr right release trigger", rig("GetRightUp PrimaryIndexTrigger"));
        string unfocused = Xr.Do(p, "focus off", $"show {Xr.Rig}", "focus on", $"show {Xr.Rig}");
        string gone = Xr.Do(p, "xr right disconnect", "xr left disconnect", $"show {Xr.Rig}");

        Assert.Matches("RightHand\\s+Controller\\s+ViveIndex\\(Clone\\)\\s+Glove", connected);
        Assert.Matches("LeftHand\\s+Controller\\s+ViveIndex\\(Clone\\)", connected);
        Assert.Equal(new[] { "ok False", "ok False" }, Xr.Answers(connected, ray("RightHand"), ray("LeftHand")));
        Assert.Equal(new[] { "ok True", "ok False" }, Xr.Answers(left, rig("GetLeftDown PrimaryIndexTrigger")));
        Assert.Equal(new[] { "ok True", "ok False" }, Xr.Answers(left, ray("LeftHand"), ray("RightHand")));
        Assert.Equal(new[] { "ok True", "ok False" }, Xr.Answers(right, ray("RightHand"), ray("LeftHand")));
        Assert.Equal(new[] { "ok True", "ok (0.50, -0.25)", "ok True" }, Xr.Answers(right, rig("GetRight Menu"), rig("GetRightAxis"), rig("GetRightUp PrimaryIndexTrigger")));
        Assert.Matches("XROrigin\\s+RecenterOffset\\n(?! )[\\s\\S]*?> focus on", unfocused);
        Assert.Matches("XROrigin\\s+RecenterOffset\\s+LeftHand", unfocused);
        Assert.Contains("Right device disconnected", gone);
        Assert.DoesNotContain("ViveIndex", gone.Substring(gone.IndexOf("> show")));
    }

    // E2/J20, D1/J13: "haptics" in the cockpit plays the queued pulses on the controllers, an amplitude of 0 dropped (E2/J18).
    [Fact]
    public void StreamedHapticsPlayOnTheControllers()
    {
        LivePlayer c = run.Copilot;
        Xr.Do(c, "xr left connect", "xr right connect");
        int from = c.Output.Length;
        run.Server.Type("pub 1 haptics {\"left\":[{\"a\":255,\"dt\":100},{\"a\":0,\"dt\":100},{\"a\":51,\"dt\":100}],\"right\":[{\"a\":255,\"dt\":200,\"s\":90}]}");
        c.WaitFor("left controller: impulse channel 0 amplitude 0.2 for 0.1 s", from);
        string played = c.Output.Substring(from);
        Xr.Do(c, "xr left disconnect", "xr right disconnect");

        Assert.Matches("left controller: impulse channel 0 amplitude 1 for 0.1 s\\n(.*\\n)*.*left controller: impulse channel 0 amplitude 0.2 for 0.1 s", played);
        Assert.Contains("right controller: impulse channel 0 amplitude 1 for 0.2 s", played);
        Assert.DoesNotContain("amplitude 0 for", played);
    }

    // E2/J22, D1/J13: a connected glove shows its hand; "sghaptics" force feedback runs until its duration, glows 0..1, and buzzes.
    [Fact]
    public void GloveShowsItsHandTakesForceFeedbackGlowAndBuzz()
    {
        LivePlayer c = run.Copilot;
        const string glove = Xr.Rig + "/RightHand/Glove";
        string shown = Xr.Do(c, $"call {glove} SG_TrackedHand.get_HandModelEnabled", "glove right connect", "wait 0.1", $"call {glove} SG_TrackedHand.get_HandModelEnabled");
        int from = c.Output.Length;
        run.Server.Type("pub 1 sghaptics {\"isLeftHand\":false,\"ffb\":{\"$t\":\"int_array\",\"v\":[10,20,30,40,50]},\"ffbDuration\":1.5}");
        c.WaitFor("SenseGlove right: force feedback [10, 20, 30, 40, 50]", from);
        string glow = Xr.Do(c, $"get {glove} SenseGloveRightHand.fingerGlowValue");
        c.WaitFor("SenseGlove right: force feedback [0, 0, 0, 0, 0]", from);
        run.Server.Type("pub 1 sghaptics {\"isLeftHand\":false,\"buzz\":{\"$t\":\"int_array\",\"v\":[0,50,0,0,100]},\"buzzDuration\":0.5}");
        c.WaitFor("SenseGlove right: buzz [0, 50, 0, 0, 100] for 0.5 s", from);
        string hidden = Xr.Do(c, "glove right disconnect", "wait 0.1", $"call {glove} SG_TrackedHand.get_HandModelEnabled");

        Assert.Matches("ok False\\n(.*\\n)+ok True", shown);
        Assert.Contains("0.1, 0.2, 0.3, 0.4, 0.5", glow);
        Assert.Contains("ok False", hidden);
    }

    // E2/J19: the main pilot sends the floating screen's layout on joining; a non-main client stores what it receives.
    [Fact]
    public void NonMainClientStoresTheXrScreenLayout()
    {
        string f(double v) => $"{{\"$t\":\"float\",\"v\":{v}}}";
        run.Server.Type($"pub 1 xrscreen {{\"x\":{f(1.5)},\"y\":{f(0.25)},\"z\":{f(2)},\"s\":{f(1.25)}}}");
        string stored = Xr.Until(run.Copilot, "get XRScreenManager._instance.position", o => o.Contains("(1.50, 0.25, 2.00)"));

        Assert.Contains("\"m\":\"xrscreen\",\"p\":{\"x\":0.0,\"y\":0.0,\"z\":1.0,\"s\":1.0}", run.Server.Output);
        Assert.Contains("(1.50, 0.25, 2.00)", stored);
        Assert.Contains("1.25", Xr.Do(run.Copilot, "get XRScreenManager._instance.scale"));
    }

    // E2/J23: the mouse button opens the tool bar (tweened width, interactable); one tool on at a time; location and marker tools only
    // in the pro tier; the video-focus tool always hidden.
    [Fact]
    public void ToolBarOpensAndTurnsOneToolOn()
    {
        LivePlayer p = run.Pilot;
        string tools = $"{Xr.Bar}/ButtonBase";
        string on(string tool) => $"call {tools}/{tool} ToggleButtonImage.get_isOn";
        string pro = Xr.Do(p, $"show {Xr.Bar}"), basic = Xr.Do(run.Copilot, $"show {Xr.Bar}");
        string open = Xr.Do(p, $"click {Xr.Bar}/MouseButton", "wait 0.7", $"get {tools} RectTransform.sizeDelta", $"get {tools} CanvasGroup.interactable");
        string active = $"call {Xr.Bar} MouseFuntionSelection.isLocationActive";
        string location = Xr.Do(p, $"click {tools}/LocationButton", on("LocationButton"), on("DrawButton"), on("NoneButton"), active,
            $"get {tools}/LocationButton Image.sprite");
        string none = Xr.Do(p, $"click {tools}/NoneButton", on("LocationButton"), on("NoneButton"), active);
        string closed = Xr.Do(p, $"click {Xr.Bar}/MouseButton", "wait 0.7", $"get {tools} RectTransform.sizeDelta", $"get {tools} CanvasGroup.interactable");

        Assert.Matches("NoneButton.*\\s+DrawButton.*\\s+LocationButton.*\\s+AddMarkerButton.*\\s+RemoveMarkerButton", pro);
        Assert.DoesNotContain("VideoFocusButton", pro);
        Assert.Matches("NoneButton.*\\s+DrawButton.*\\s+MouseButton", basic);
        Assert.Equal(new[] { "(250.00, 45.00)", "True" }, Xr.Answers(open, $"get {tools} RectTransform.sizeDelta", $"get {tools} CanvasGroup.interactable"));
        Assert.Equal(new[] { "ok True", "ok False", "ok False", "ok True", "onSprite (UnityEngine.Sprite)" },
            Xr.Answers(location, on("LocationButton"), on("DrawButton"), on("NoneButton"), active, $"get {tools}/LocationButton Image.sprite"));
        Assert.Equal(new[] { "ok False", "ok True", "ok False" }, Xr.Answers(none, on("LocationButton"), on("NoneButton"), active));
        Assert.Equal(new[] { "(0.00, 45.00)", "False" }, Xr.Answers(closed, $"get {tools} RectTransform.sizeDelta", $"get {tools} CanvasGroup.interactable"));
    }

    // E2/J24: the pilot's mouse goes out about ten times a second; the copilot's pointer eases to it, hidden over the video screen.
    [Fact]
    public void DesktopMousePointerIsShared()
    {
        const string left = "CockpitCanvas/MousePointers/LeftMouse";
        Xr.Do(run.Pilot, "mouse 300 900");
        string moved = Xr.Until(run.Copilot, $"get {left} RectTransform.anchoredPosition", o => o.Contains("(300.00, 900.00)"));
        string shown = Xr.Do(run.Copilot, "show CockpitCanvas/MousePointers");
        Xr.Do(run.Pilot, $"mouse {Xr.Panel} 0.5 0.5");
        string hidden = Xr.Until(run.Copilot, "show CockpitCanvas/MousePointers", o => !o.Contains("LeftMouse"));

        Assert.Contains("(300.00, 900.00)", moved);
        Assert.Contains("LeftMouse", shown);
        Assert.DoesNotContain("LeftMouse", hidden);
        Assert.Matches("\"m\":\"mouse\",\"p\":\\{\"x\":0.15625,\"y\":0.8333333,\"isLeft\":1\\}", run.Server.Output);
    }

    // E1/J24: pressing on the video screen sets the "pointer is on the video screen" flags until the button comes up.
    [Fact]
    public void PressOnTheVideoScreenSetsItsFlag()
    {
        string flags = Xr.Do(run.Pilot, $"press {Xr.Panel}", $"get {Xr.Panel} VideoScreenRect.isVideoScreenHit", "get CockpitCanvas CockpitController.isVideoScreenHit",
            "lift", $"get {Xr.Panel} VideoScreenRect.isVideoScreenHit", "get CockpitCanvas CockpitController.isVideoScreenHit");

        Assert.Equal(new[] { "True", "False" }, Xr.Answers(flags, $"get {Xr.Panel} VideoScreenRect.isVideoScreenHit"));
        Assert.Equal(new[] { "True", "False" }, Xr.Answers(flags, "get CockpitCanvas CockpitController.isVideoScreenHit"));
    }

    // E2/J25: "crosshair" and "crosshair2d" place the other seat's crosshair in the 3D cockpit; a y below -1900 hides it.
    [Fact]
    public void RemoteCrosshairsInThe3DCockpit()
    {
        const string canvas = "cockpitForAvatars(Clone)/CrosshairCanvas";
        run.Server.Type("pub 1 crosshair {\"x\":{\"$t\":\"float\",\"v\":120},\"y\":{\"$t\":\"float\",\"v\":-40},\"isLeft\":1}");
        string placed = Xr.Until(run.Copilot, $"get {canvas}/LeftCrosshair RectTransform.anchoredPosition", o => o.Contains("(120.00, -40.00)"));
        string shown = Xr.Do(run.Copilot, $"show {canvas}");
        run.Server.Type("pub 1 crosshair2d {\"x\":{\"$t\":\"float\",\"v\":0},\"y\":{\"$t\":\"float\",\"v\":-2000},\"isLeft\":1}");
        string hidden = Xr.Until(run.Copilot, $"show {canvas}", o => !o.Contains("LeftCrosshair"));

        Assert.Contains("(120.00, -40.00)", placed);
        Assert.Contains("LeftCrosshair", shown);
        Assert.DoesNotContain("LeftCrosshair", hidden);
    }

    // E2/J26: over the video panel the pilot's pointer goes out as fractions of half the panel; the copilot's copy moves there and hides
    // a second after the updates stop; outside the panel the pilot's own pointer is parked.
    [Fact]
    public void SharedPointersOverTheVideoPanel()
    {
        string local = Xr.Do(run.Pilot, $"mouse {Xr.Panel} 0.75 0.25", $"get {Xr.Panel}/LeftPointerLocal RectTransform.anchoredPosition");
        string moved = Xr.Until(run.Copilot, $"get {Xr.Panel}/LeftPointer RectTransform.anchoredPosition", o => o.Contains("(320.00, -320.00)"));
        // The other seat sends while its pointer moves; the copy eases toward the last one for a second after each.
        const string other = "pub 1 spointer {\"x\":-0.5,\"y\":0.5,\"isLeft\":0}";
        run.Server.Type(other);
        string right = Xr.Until(run.Copilot, $"get {Xr.Panel}/RightPointer RectTransform.anchoredPosition", o =>
        {
            bool there = o.Contains("(-320.00, 320.00)");
            if (!there)
            {
                run.Server.Type(other);
            }
            return there;
        });
        string parked = Xr.Do(run.Pilot, "mouse 100 100", $"get {Xr.Panel}/LeftPointerLocal RectTransform.anchoredPosition");
        string hidden = Xr.Until(run.Copilot, $"show {Xr.Panel}", o => !o.Contains("LeftPointer\n"));

        Assert.Contains("(320.00, -320.00)", local);
        Assert.Contains("(320.00, -320.00)", moved);
        Assert.Contains("(-320.00, 320.00)", right);
        Assert.Contains("(2000.00, 0.00)", parked);
        Assert.DoesNotContain("LeftPointer\n", hidden);
        Assert.Matches("\"m\":\"spointer\",\"p\":\\{\"x\":0.5,\"y\":-0.5,\"isLeft\":1\\}", run.Server.Output);
    }

    // E2/J27: with the draw tool a press and drag on the video draws a stroke that goes out as "line"; the copilot draws the same
    // stroke and drops it a second after it ends; with no tool nothing is drawn.
    [Fact]
    public void DrawingOnTheVideoIsSeenByTheRoom()
    {
        LivePlayer p = run.Pilot;
        string lines = $"{Xr.Panel}/Lines";
        string drawn = Xr.Do(p, $"click {Xr.Bar}/ButtonBase/DrawButton", $"press {Xr.Panel} 0.25 0.5", $"mouse {Xr.Panel} 0.5 0.5", $"mouse {Xr.Panel} 0.75 0.75",
            $"show {lines}");
        string copy = Xr.Until(run.Copilot, $"get {lines}/UILine(Clone) UILineRenderer.points", o => o.Contains("(320.00, 320.00)"));
        Xr.Do(p, "lift");
        string dropped = Xr.Until(run.Copilot, $"show {lines}", o => !o.Contains("UILine"));
        string off = Xr.Do(p, "wait 1.2", $"click {Xr.Bar}/ButtonBase/NoneButton", $"press {Xr.Panel} 0.25 0.5", $"mouse {Xr.Panel} 0.5 0.5", "lift", $"show {lines}");

        Assert.Contains("UILine(Clone)", drawn);
        Assert.Contains("(-320.00, 0.00), (0.00, 0.00), (320.00, 320.00)", copy);
        Assert.DoesNotContain("UILine", dropped);
        Assert.DoesNotContain("UILine", off.Substring(off.LastIndexOf("> show")));
        Assert.Contains("\"m\":\"line\",\"p\":{\"isLeft\":true,\"active\":false,\"points\":[-0.5,0.0,0.0,0.0,0.5,0.5]}", run.Server.Output);
    }

    // E2/J32: a ToggleButton's sprite (an Addressables placeholder) follows isOn: the multi-photo toggle, and a received photo's blink.
    [Fact]
    public void ToggleButtonSpritesFollowTheirState()
    {
        const string photo = "PilotScreen(Clone)/Panels/RightPanel/PhotoButton(Clone)";
        string multi = Xr.Do(run.Pilot, $"get {photo}/TakePhotoMulti Image.sprite", $"click {photo}/TakePhotoMulti", $"get {photo}/TakePhotoMulti Image.sprite",
            $"click {photo}/TakePhotoMulti", $"get {photo}/TakePhotoMulti Image.sprite");
        run.Server.Type("pub 1 shoot_photo");
        string blink = Xr.Until(run.Pilot, $"get {photo}/TakePhoto Image.sprite", o => o.Contains("taking_picture_button.png"));
        string back = Xr.Do(run.Pilot, "wait 1.2", $"get {photo}/TakePhoto Image.sprite");

        Assert.Matches("take_single_picture_multi_button.png(.*\\n)+take_single_picture_multi_active_button.png(.*\\n)+take_single_picture_multi_button.png", multi);
        Assert.Contains("taking_picture_button.png", blink);
        Assert.Contains("take_picture_button.png", back);
    }
}

// The pilot in the cockpit goes on to the XrTest scene, shared by the jobs of what no scene of the code loads.
public sealed class XrTestSceneRun : IDisposable
{
    internal ServerRun Server { get; } = new ServerRun();
    internal LivePlayer Pilot { get; }

    public XrTestSceneRun()
    {
        Server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        Pilot = Xr.SignIn(Server, 1, "1111", "pilot");
        Pilot.WaitFor("AddLocalCustomAvatar", Pilot.WaitFor("[scene] cockpit"));
        Pilot.Type("scene XrTest");
        Pilot.WaitFor("[scene] XrTest");
    }

    public void Dispose()
    {
        Pilot.Dispose();
        Server.Dispose();
    }
}

public class XrTestSceneTests : IClassFixture<XrTestSceneRun>
{
    const string Test = "XrTestCanvas/HapticsTest";
    readonly XrTestSceneRun run;

    public XrTestSceneTests(XrTestSceneRun run) => this.run = run;

    // E2/J21: the panel's buttons change its values; a playing wave goes out as "haptics" batches at most every 0.1 s, left samples
    // {a, dt}, right ones {a, dt, s = a}.
    [Fact]
    public void HapticsWavePanelSendsBatches()
    {
        string values = Xr.Do(run.Pilot, $"click {Test}/IncreaseDuration", $"click {Test}/IncreaseScale", $"click {Test}/DecreaseTotalDurationRight",
            $"click {Test}/IncreaseAmplitude", $"show {Test}");
        int from = run.Server.Output.Length;
        var played = Stopwatch.StartNew();
        Xr.Do(run.Pilot, $"click {Test}/PlayHapticWave", $"click {Test}/PlayHapticWaveRight", "wait 0.6", $"click {Test}/StopHapticsWave", $"click {Test}/StopHapticsWaveRight");
        double seconds = played.Elapsed.TotalSeconds;
        Thread.Sleep(500);
        string[] batches = Regex.Matches(run.Server.Output.Substring(from), "\"m\":\"haptics\",\"p\":(.*)").Select(m => m.Groups[1].Value).ToArray();

        Assert.Matches("DurationText \"110\"\\s+TotalDurationText \"1000\"\\s+ScaleText \"1.1\"\\s+DurationTextRight \"100\"\\s+TotalDurationTextRight \"900\"", values);
        Assert.Contains("AmplitudeText \"0.55\"", values);
        // The player keeps the machine's clock, so a busy machine plays the waves longer than asked.
        Assert.InRange(batches.Length, 3, (int)(seconds * 10) + 4);
        Assert.All(batches, b => Assert.Matches("^\\{\"left\":\\[(\\{\"a\":\\d+,\"dt\":110\\},?)*\\],\"right\":\\[(\\{\"a\":(\\d+),\"dt\":100,\"s\":\\3\\},?)*\\]\\}", b));
        Assert.Contains(batches, b => b.Contains("\"a\":255,\"dt\":110"));
    }

    // E2/J18: the panel's raw buffer goes to the connected right controller.
    [Fact]
    public void HapticBufferReachesTheRightController()
    {
        string sent = Xr.Do(run.Pilot, "xr right connect", $"click {Test}/PlayHapticBuffer", "xr right disconnect");

        Assert.Contains("XR haptic right controller: buffer channel 0 [100, 100, 100, 100, 100, 100, 100, 100]", sent);
    }

    // E2/J22: the two-hand glove manager takes each side's glove, connected after its start, and packs both sides alike.
    [Fact]
    public void GloveManagerReadsEachHandAndPacksBothAlike()
    {
        const string manager = "Gloves SenseGloveManager";
        string read = Xr.Do(run.Pilot, "glove left connect", "glove right connect", "wait 0.1", $"get {manager}.leftSenseGlove.IsRight",
            $"get {manager}.rightSenseGlove.IsRight", $"call {manager}.GetData", "glove left disconnect", "glove right disconnect");

        Assert.Equal(new[] { "False", "True" }, Xr.Answers(read, $"get {manager}.leftSenseGlove.IsRight", $"get {manager}.rightSenseGlove.IsRight"));
        Assert.Matches("\\{\"fingersLeft\":(\\[[^]]*\\]),\"fingersRight\":\\1\\}", read);
    }

    // E2/J30: the desktop laser ends on the box under the mouse, or 10 units along the ray past it; a click on the box clicks its toggle.
    [Fact]
    public void DesktopLaserPointsAndClicks()
    {
        const string end = "call PCPointer LineRenderer.GetPosition 1";
        string hit = Xr.Do(run.Pilot, "mouse 960 540", end, "get ClickBox/Box Transform.position", "show ClickBox", "hold mouse0", "release mouse0", "show ClickBox");
        string miss = Xr.Do(run.Pilot, "mouse 10 10", end, "get PCPointer/Controller Transform.position", "hold mouse0", "release mouse0", "show ClickBox");
        Vector3 onBox = Xr.Vector(Xr.Answers(hit, end)[0]) - Xr.Vector(Xr.Answers(hit, "get ClickBox/Box Transform.position")[0]);
        Vector3 along = Xr.Vector(Xr.Answers(miss, end)[0]) - Xr.Vector(Xr.Answers(miss, "get PCPointer/Controller Transform.position")[0]);

        Assert.InRange(Math.Max(Math.Abs(onBox.X), Math.Max(Math.Abs(onBox.Y), Math.Abs(onBox.Z))), 0.49f, 0.51f);
        Assert.Matches("Box \\[toggle off \"Box\"\\](.*\\n)+You selected the Box(.*\\n)+  Box \\[toggle on \"Box\"\\]", hit);
        Assert.InRange(along.Length(), 9.98f, 10.02f);
        Assert.Contains("Box [toggle on \"Box\"]", miss);
        Assert.DoesNotContain("You selected", miss);
    }

    // E2/J31: selecting a tab highlights it, shows its page and turns its icon active; the others go back to normal.
    [Fact]
    public void TabsSwitchPagesAndSprites()
    {
        const string tabs = "XrTestCanvas/Tabs";
        string before = Xr.Do(run.Pilot, "show XrTestCanvas");
        string after = Xr.Do(run.Pilot, $"click {tabs}/VideoTab", "show XrTestCanvas", $"get {tabs}/VideoTab Image.sprite", $"get {tabs}/VideoTab/Icon Image.sprite",
            $"get {tabs}/GeneralTab Image.sprite", $"get {tabs}/GeneralTab/Icon Image.sprite");

        Assert.Contains("GeneralPage", before);
        Assert.DoesNotContain("VideoPage", before);
        Assert.Matches("VideoPage(.*\\n)+tab_selected (.*\\n)+activeSprite (.*\\n)+tab (.*\\n)+normalSprite ", after);
        Assert.DoesNotContain("GeneralPage", after);
    }
}
