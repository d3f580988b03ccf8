// The flight jobs (D2/J1-J9; D1/J8, J9, J23; E1/J13-J16, J20, J29-J31; C/J46-J48; E2/J28, J29), run through the player program
// against the server stand-in. One fixture flies the desktop cockpit (the flat pilot screen) with the pilot and the copilot, the
// other takes the pilot alone through take-off and the test scenes of the other arrangements; each job asserts in its own fact.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public abstract class Flight : IDisposable
{
    internal readonly ServerRun Server = new ServerRun();
    public readonly Dictionary<string, string> Seen = new Dictionary<string, string>();
    // The seconds a key was held at most: the player keeps the machine's clock, so a busy machine holds longer than asked.
    public readonly Dictionary<string, double> Held = new Dictionary<string, double>();
    private protected LivePlayer pilot;

    protected Flight() => Server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");

    // The commands run in turn; what the server received meanwhile, with 0.3 s more for the last messages.
    private protected string Step(LivePlayer who, params string[] commands)
    {
        int mark = Server.Output.Length;
        foreach (string c in commands)
        {
            who.Do(c);
        }
        who.Do("wait 0.3");
        return Server.Output.Substring(mark);
    }

    // A line typed on the server's console (acting as the drone's side), and time for the players to take it.
    protected void Drone(params string[] lines)
    {
        foreach (string line in lines)
        {
            Server.Type(line);
        }
        pilot.Do("wait 0.5");
    }

    public static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    // The first two numbers of a vector that `call` printed.
    public static float[] Vector(string output)
    {
        Match m = Regex.Match(output, @"ok \(([-\d.]+), ([-\d.]+)");
        return new[] { float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) };
    }

    public virtual void Dispose()
    {
        pilot?.Dispose();
        Server.Dispose();
    }
}

// The pilot (with a gamepad) and the copilot in the desktop cockpit, both with the pro config and a torch on the drone.
public sealed class DesktopFlight : Flight
{
    const string Screen = "PilotScreen(Clone)/Panels/";
    internal readonly LivePlayer Copilot;

    public DesktopFlight()
    {
        Server.Edit("sessions.json", "\"device_type\": 0", "\"device_type\": 1");
        pilot = new LivePlayer(Room.Player(Server, 1), new[] { "gamepad" }.Concat(Room.SignIn("1111", "pilot")).ToArray());
        Assert.True(Server.WaitFor("\"passcode\":\"1111\""));
        Copilot = new LivePlayer(Room.Player(Server, 1), Room.SignIn("2222", "copilot"));
        foreach (LivePlayer p in new[] { pilot, Copilot })
        {
            p.WaitFor("mission http", p.WaitFor("[scene] cockpit"));
        }
        Seen["selected"] = pilot.Do("call EventSystem EventSystem.get_currentSelectedGameObject");
        Seen["icon"] = pilot.Do($"call {Screen}GamepadIcon Image.get_enabled");
        pilot.Do("headset on");
        int heard = Copilot.Output.Length;
        Drone("rv 1 left_seat_pilot_type pilot", "rv 1 right_seat_pilot_type copilot", "pub 1 cmdstatus {\"s\":1}", "pub 1 takeoffstatus {\"s\":1,\"t\":1}");
        Seen["shown"] = pilot.Do("show PilotScreen(Clone)/Panels");
        var clock = Stopwatch.StartNew();
        Seen["keys"] = Step(pilot, "hold w", "wait 0.5", "release w", "wait 0.5");
        Held["keys"] = clock.Elapsed.TotalSeconds - 0.8;
        int mark = Server.Output.Length;
        string pitch = $"call {Screen}EngineSound/FrontLeft AudioSource.get_pitch";
        // A cue drives the emitters only until the sound manager's next one-second clear, so the pitch is read every frame for a second.
        string Rise(string stick)
        {
            string seen = pilot.Do(stick);
            for (var rise = Stopwatch.StartNew(); rise.Elapsed.TotalSeconds < 1; seen += pilot.Do(pitch)) { }
            return seen;
        }
        Seen["pitch"] = Rise("stick right 0 0.8") + Rise("stick left 0.9 0");
        Seen["stick"] = Server.Output.Substring(mark) + Step(pilot, "stick left 0 0", "stick right 0 0", "wait 0.5");
        Seen["pilot sound"] = pilot.Output;
        Seen["disk"] = Step(pilot, $"drag {Screen}Controls/Disk 100 60", "wait 0.5");
        Seen["copilot disk"] = VideoRoom.Until(Copilot, $"call {Screen}Controls/Disk RectTransform.get_localPosition", o => Vector(o)[0] >= 80);
        Seen["disk"] += Step(pilot, "drop");
        foreach (var (who, name) in new[] { (pilot, "pilot"), (Copilot, "copilot") })
        {
            Seen[name + " sprite"] = who.Do($"call {Screen}Controls/Disk/Sprite Image.get_sprite") + who.Do($"call {Screen}Controls/Disk Image.get_raycastTarget");
        }
        Seen["presets"] = Step(pilot, "key 2", $"click {Screen}Presets/P3");
        Seen["copilot preset"] = Copilot.Do($"call {Screen}Presets/P3 Image.get_sprite");
        Seen["presets"] += Step(pilot, "pad north");
        string toggle = $"call {Screen}TakeofflandButton ToggleButton.get_isOn";
        Drone("pub 1 button {\"id\":0,\"op\":1}", "pub 1 button {\"id\":1,\"op\":0}");
        Seen["button"] = Copilot.Do(toggle);
        Drone("pub 1 button {\"id\":0,\"op\":0}");
        Seen["button"] += Copilot.Do(toggle);
        clock.Restart();
        Seen["tilt"] = Step(pilot, "hold up", "wait 0.35", "release up", "wait 0.3", $"click {Screen}CameratiltButton/TiltReset");
        Held["tilt"] = clock.Elapsed.TotalSeconds - 0.6;
        Seen["tilt touch"] = Step(pilot, "keyboard off", $"press {Screen}CameratiltButton/TiltUp", "wait 0.3", "lift", "keyboard on");
        Drone("pub 1 pt_cur {\"p\":3.5,\"t\":-12.7,\"r\":0.5}");
        Seen["tilt text"] = pilot.Do($"show {Screen}CameratiltButton/TiltText") + Copilot.Do($"show {Screen}CameratiltButton/TiltText");
        Seen["zoom"] = Step(pilot, $"drag {Screen}CamerazoomButton/ZoomSlider -20 0", "drop", $"click {Screen}CamerazoomButton/ZoomButtons/ZoomIn",
            $"click {Screen}CamerazoomButton/ZoomButtons/ZoomReset", "scroll 4");
        Seen["copilot zoom"] = Copilot.Do($"show {Screen}CamerazoomButton/ZoomText");
        Drone("rv 1 feautures {\"zoom\":0}");
        Seen["zoom off"] = pilot.Do($"show {Screen}CamerazoomButton");
        Seen["torch"] = Step(pilot, $"click {Screen}TorchButton", $"click {Screen}TorchButton");
        Drone("rv 1 torchlevel 100");
        Seen["torch level"] = pilot.Do($"call {Screen}TorchButton Image.get_sprite") + Copilot.Do($"call {Screen}TorchButton Image.get_sprite");
        Seen["seat image"] = pilot.Do($"call {Screen}SeatModeButton Image.get_enabled");
        Seen["seat mode"] = Step(pilot, $"click {Screen}SeatModeButton", "hold w", "wait 0.35", "release w");
        pilot.Do($"click {Screen}SeatModeButton");
        Seen["handover"] = Step(pilot, $"click {Screen}ChangecontrolButton");
        Seen["copilot control"] = Copilot.Do($"call {Screen}Controls/Disk/Sprite Image.get_sprite") + Copilot.Do($"call {Screen}Controls/Disk Image.get_raycastTarget");
        Seen["handover"] += Step(Copilot, "hold w", "wait 0.35", "release w") + Step(pilot, $"click {Screen}ChangecontrolButton");
        Drone("pub 1 fc");
        Seen["end"] = pilot.Do("show CockpitCanvas") + Copilot.Do("show CockpitCanvas");
        Step(pilot, "pad west", "stick right 1 0", "wait 0.3", "stick right 0 0");
        Seen["cursor"] = pilot.Do($"call {Screen}GamepadCursorArea/Cursor RectTransform.get_anchoredPosition") + pilot.Do($"show {Screen}GamepadCursorArea");
        pilot.Do("pad west");
        Drone("pub 1 cmdstatus {\"s\":0}");
        Seen["disabled"] = pilot.Do("show PilotScreen(Clone)/Panels");
        Seen["copilot sound"] = Copilot.Output.Substring(heard);
    }

    public override void Dispose()
    {
        Copilot.Dispose();
        base.Dispose();
    }
}

public class DesktopFlightTests : IClassFixture<DesktopFlight>
{
    readonly DesktopFlight f;

    public DesktopFlightTests(DesktopFlight f) => this.f = f;

    // D2/J1, D1/J9: keys and the gamepad stick send "multi" each 0.1 s (right stick up climbs: negative gaz, as the other input
    // paths send it), the stick and the disk also "inputDisk" (its release centres disk and thumb); two zero sends after release,
    // then none; the copilot's disk follows; cmdstatus shows and hides the controls.
    [Fact]
    public void KeysStickAndDiskFlyTheDrone()
    {
        string keys = f.Seen["keys"], stick = f.Seen["stick"];
        Assert.InRange(Flight.Count(keys, "<< 1 PublicMessage {\"m\":\"multi\",\"p\":{\"yaw\":0,\"pitch\":0,\"roll\":-100,\"gaz\":0,\"ut\":1,\"isForGimbal\":0}}"), 2, (int)(f.Held["keys"] * 10) + 2);
        Assert.Equal(2, Flight.Count(keys.Substring(keys.LastIndexOf("\"roll\":-100")), "\"roll\":0,\"gaz\":0"));
        Assert.Contains("{\"yaw\":0,\"pitch\":0,\"roll\":0,\"gaz\":-80,\"ut\":1,\"isForGimbal\":0}", stick);
        Assert.Contains("{\"yaw\":90,\"pitch\":0,\"roll\":0,\"gaz\":-80,\"ut\":1,\"isForGimbal\":0}", stick);
        Assert.Equal(2, Flight.Count(stick.Substring(stick.LastIndexOf("\"gaz\":-80")), "\"roll\":0,\"gaz\":0"));
        Assert.Contains("\"m\":\"inputDisk\"", stick);
        Assert.Contains("{\"yaw\":50,\"pitch\":0,\"roll\":-30,\"gaz\":0,\"ut\":1,\"isForGimbal\":0}", f.Seen["disk"]);
        Assert.Contains("{\"m\":\"inputDisk\",\"p\":{\"x\":100.0,\"y\":60.0,\"tx\":0.0,\"ty\":0.0}}", f.Seen["disk"]);
        Assert.Contains("{\"m\":\"inputDisk\",\"p\":{\"x\":0.0,\"y\":0.0,\"tx\":0.0,\"ty\":0.0}}", f.Seen["disk"]);
        Assert.DoesNotContain("\"y\":0.0}}", f.Seen["disk"]);
        float[] copilot = Flight.Vector(f.Seen["copilot disk"]);
        Assert.InRange(copilot[0], 80, 100.01f);
        Assert.InRange(copilot[1], 48, 60.01f);
        Assert.Matches("Controls\\s+Disk", f.Seen["shown"]);
        Assert.DoesNotContain("Controls", f.Seen["disabled"]);
    }

    // D2/J4: the disk's sprite, colour and touch follow who holds the controls.
    [Fact]
    public void DiskShowsWhoHoldsTheControls()
    {
        Assert.Matches("ok leftSprite [\\s\\S]*ok True", f.Seen["pilot sprite"]);
        Assert.Matches("ok leftSprite [\\s\\S]*ok False", f.Seen["copilot sprite"]);
        Assert.Matches("ok rightSprite [\\s\\S]*ok True", f.Seen["copilot control"]);
    }

    // D2/J8, D1/J23: the main pilot sends preset 0 when they load, key 2, the third button and gamepad North send theirs (the
    // values of the served preset); the copilot's highlight follows.
    [Fact]
    public void PresetsAreSentAndMirrored()
    {
        Assert.Contains("<< 1 PublicMessage {\"m\":\"preset_change\",\"p\":{\"pilot_preset_name\":\"Gentle\",\"left_right_speed\":15,\"up_down_speed\":10,"
            + "\"forward_backward_speed\":20,\"minimum_threshold\":5,\"rotation_speed\":30,\"drone_max_speeds\":40,\"dead_zones\":3,\"index\":0}}", f.Server.Output);
        Assert.Matches("\"Normal\".*\"index\":1\\}[\\s\\S]*\"Sport\".*\"index\":2\\}[\\s\\S]*\"Gentle\".*\"index\":0\\}", f.Seen["presets"]);
        Assert.Contains("ok presetSelected", f.Seen["copilot preset"]);
    }

    // D1/J23: the other pilot's "button" turns the addressed cockpit button on and off; an id out of range changes nothing.
    [Fact]
    public void OtherPilotsButtonIsMirrored()
    {
        Assert.Matches("ok True\n[\\s\\S]*ok False\n", f.Seen["button"]);
    }

    // D2/J9: the pilot's own and the copilot's received "multi" play the cue; the engine pitch rises with the sticks.
    [Fact]
    public void CommandsDriveEngineSoundAndCues()
    {
        Assert.Contains("Audio efxSource plays move_upClip", f.Seen["pilot sound"]);
        Assert.Contains("Audio efxSource plays move_upClip", f.Seen["copilot sound"]);
        Assert.InRange(Regex.Matches(f.Seen["pitch"], "ok ([\\d.]+)").Max(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)), 1.02f, 1.5f);
        Assert.Contains("Audio efxSource plays rotate_rightClip", f.Seen["pilot sound"]);
    }

    // E1/J13: up arrow tilts by 10 every 0.1 s, release sends 0, reset; with no keyboard a held button tilts; pt_cur sets both
    // readouts.
    [Fact]
    public void ArrowKeysTiltTheGimbal()
    {
        string tilt = f.Seen["tilt"];
        Assert.InRange(Flight.Count(tilt, "{\"m\":\"pt_vset\",\"p\":{\"tilt\":10,\"pan\":0}}"), 1, (int)(f.Held["tilt"] * 10) + 2);
        Assert.Contains("{\"m\":\"pt_vset\",\"p\":{\"tilt\":0,\"pan\":0}}", tilt.Substring(tilt.LastIndexOf("\"tilt\":10")));
        Assert.Contains("{\"m\":\"pt_reset\",\"p\":null}", tilt);
        Assert.Equal(2, Flight.Count(f.Seen["tilt text"], "TiltText \"-12\""));
        Assert.Contains("{\"m\":\"pt_vset\",\"p\":{\"tilt\":10,\"pan\":0}}", f.Seen["tilt touch"]);
    }

    // E1/J14: slider drag (s 1 while held, 0 on release), +10, reset, the wheel; the copilot's slider follows; "feautures" hides it.
    [Fact]
    public void ZoomSliderButtonsAndWheel()
    {
        Assert.Matches("\"val\":40,\"s\":1[\\s\\S]*\"val\":40,\"s\":0[\\s\\S]*\"val\":50,\"s\":0[\\s\\S]*\"val\":0,\"s\":0[\\s\\S]*\"val\":2,\"s\":0", f.Seen["zoom"]);
        Assert.Contains("ZoomText \"2%\"", f.Seen["copilot zoom"]);
        Assert.DoesNotContain("ZoomSlider", f.Seen["zoom off"]);
        Assert.DoesNotContain("ZoomButtons", f.Seen["zoom off"]);
    }

    // E1/J15: with device type 1 the torch cycles 30, 60; the room variable sets both seats' level.
    [Fact]
    public void TorchCyclesAndFollowsTheRoom()
    {
        Assert.Matches("\"changeTorch\",\"p\":\\{\"level\":30\\}[\\s\\S]*\"changeTorch\",\"p\":\\{\"level\":60\\}", f.Seen["torch"]);
        Assert.Equal(2, Flight.Count(f.Seen["torch level"], "ok torchSprite100"));
    }

    // C/J46, D2/J7: after take-off the main pilot hands control to the copilot, who then flies, and takes it back; a worn headset is
    // reported with the control state.
    [Fact]
    public void ControlHandoverAndHeadset()
    {
        Assert.Matches("<< 1 SetRoomVariables \\{\"v\":\\[\\{\"n\":\"control\",\"v\":1[\\s\\S]*<< 2 PublicMessage \\{\"m\":\"multi\",\"p\":\\{\"yaw\":0,\"pitch\":0,"
            + "\"roll\":-100[\\s\\S]*<< 1 SetRoomVariables \\{\"v\":\\[\\{\"n\":\"control\",\"v\":0", f.Seen["handover"]);
        Assert.Contains("<< 1 SetRoomVariables {\"v\":[{\"n\":\"headSet\",\"v\":true", f.Server.Output);
    }

    // C/J48: with full control reported the seat-mode button shows; switching it off makes even the keys send camera commands.
    [Fact]
    public void SeatModeTurnsKeysToCamera()
    {
        Assert.Contains("ok True", f.Seen["seat image"]);
        Assert.Contains("{\"yaw\":0,\"pitch\":0,\"roll\":-100,\"gaz\":0,\"ut\":1,\"isForGimbal\":1}", f.Seen["seat mode"]);
    }

    // D1/J23: "fc" from the drone's side shows the end of the flight in both seats.
    [Fact]
    public void FlightCompleteReachesBothSeats()
    {
        Assert.Equal(2, Regex.Matches(f.Seen["end"], "FlightComplete\\s+Text \"Flight complete\"").Count);
    }

    // E2/J28: with a gamepad the take-off button is selected and the icon shows; West shows the cursor, the right stick moves it.
    [Fact]
    public void GamepadCursorIconAndSelection()
    {
        Assert.Contains("ok TakeofflandButton", f.Seen["selected"]);
        Assert.Contains("ok True", f.Seen["icon"]);
        Assert.True(Flight.Vector(f.Seen["cursor"])[0] > 100);
        Assert.Matches("\nGamepadCursorArea\\s+Cursor", f.Seen["cursor"]);
    }
}

// The pilot alone: take-off and land on the flat pilot screen, the senders a scene's buttons call, then the test scenes.
public sealed class Arrangements : Flight
{
    const string Ui = "PilotCockpit/CockpitUI/";

    public Arrangements()
    {
        pilot = new LivePlayer(Room.Player(Server, 1), Room.SignIn("1111", "pilot"));
        pilot.WaitFor("mission http", pilot.WaitFor("[scene] cockpit"));
        Drone("rv 1 left_seat_pilot_type pilot", "pub 1 cmdstatus {\"s\":1}");
        string takeoff = "click PilotScreen(Clone)/Panels/TakeofflandButton";
        int heard = pilot.Output.Length;
        Seen["jump"] = Step(pilot, takeoff, takeoff, takeoff);
        Drone("pub 1 takeoffstatus {\"s\":0,\"t\":1}");
        Seen["jump"] += Step(pilot, takeoff);
        Drone("pub 1 t0");
        Seen["jump"] += Step(pilot, takeoff);
        Seen["clips"] = pilot.Output.Substring(heard);
        Drone("pub 1 atc");
        Seen["atc"] = pilot.Do("call PilotScreen(Clone)/Panels/FlightControl InputCotrol.get_enabled");
        Drone("pub 1 aguc");
        Seen["aguc"] = pilot.Do("call PilotScreen(Clone)/Panels/FlightControl InputCotrol.get_enabled");
        Seen["virtual"] = pilot.Do("click PilotScreen(Clone)/Panels/LiveButton") + pilot.Do("show PilotScreen(Clone)/Panels/FlightControl");
        Seen["live"] = pilot.Do("click PilotScreen(Clone)/Panels/LiveButton") + pilot.Do("show PilotScreen(Clone)/Panels/FlightControl");
        Seen["senders"] = Step(pilot, "call Managers/SmartfoxManager SmartfoxManager.SendHomeCommand", "call Managers/SmartfoxManager SmartfoxManager.SendRecordCommand",
            "call Managers/SmartfoxManager SmartfoxManager.SendStopRecordCommand", "call Managers/SmartfoxManager SmartfoxManager.SendZoomIn1 5");
        Drone("pub 1 takeoffstatus {\"s\":1,\"t\":1}");

        Seen["3d"] = Step(pilot, "scene cockpit3D", "wait 0.5", "hold w", "wait 0.35", "release w", "gamepad", "stick right 0 0.5", "wait 0.3",
            "stick right 0 0", $"drag {Ui}Joystick 250 0", "wait 0.3", "drop",
            $"drag {Ui}MoveSlider 50 0", "drop", $"click {Ui}P2", "key 3", $"click {Ui}SwitchControlButton", $"click {Ui}SwitchControlButton",
            $"click {Ui}TakeOffButton", $"click {Ui}LandButton", $"click {Ui}TakeOffButton");
        Seen["mode"] = pilot.Do($"click {Ui}ControlModeButton") + pilot.Do("show PilotCockpit/FlightControl/ControlModeText");
        Drone("pub 1 cmdstatus {\"s\":0}");
        Seen["3d off"] = pilot.Do($"show {Ui}");
        Drone("pub 1 cmdstatus {\"s\":1}");
        pilot.Do("mouse 100 100");
        pilot.Do("mouse 300 100");
        Seen["look"] = pilot.Do("call PilotCockpit/CockpitCamera Transform.get_eulerAngles");

        Seen["mobile"] = Step(pilot, "scene cockpitMobile", "wait 0.3", "drag MobileCanvas/LeftStick 50 0", "wait 0.2", "drop", "drag MobileCanvas/RightStick 0 60",
            "wait 0.2", "drop");
        Seen["mobile sprite"] = pilot.Do("call MobileCanvas/LeftStick Image.get_sprite");
        Drone("rv 1 control 1");
        Seen["mobile sprite"] += pilot.Do("call MobileCanvas/LeftStick Image.get_sprite") + pilot.Do("call MobileCanvas/LeftStick Image.get_raycastTarget");
        Drone("rv 1 control 0");

        Seen["gamepad"] = Step(pilot, "scene cockpitGamepad", "gamepad", "stick left 0.5 0", "wait 0.2", "stick left 0 0", "stick right 0 0.4", "wait 0.2",
            "stick right 0 0", "wait 0.5");

        Seen["vr"] = Step(pilot, "scene cockpitVR", "wait 0.3", "headset on", "wait 0.2", "headset off");
        Seen["fpv"] = Step(pilot, "click VRCockpit/CockpitChangeButton", "headset 10 20 0", "wait 0.3");
        Step(pilot, "click VRCockpit/FirstPerson/ScreenModeButton");
        Seen["fixed off"] = Step(pilot, "wait 0.5");
        Drone("rv 1 control 1");
        Seen["screen mode"] = pilot.Do("show VRCockpit/FirstPerson/ScreenModeButton");
    }
}

public class ArrangementTests : IClassFixture<Arrangements>
{
    readonly Arrangements f;

    public ArrangementTests(Arrangements f) => this.f = f;

    // D2/J5, D1/J9: presses alternate t1/t0 with their clips (a landing or the drone's refusal clears the take-off), another
    // user's t0 lands this one;
    // "atc"/"aguc" disable and enable it; the live button switches the virtual camera off again.
    [Fact]
    public void TakeOffLandAndTheirGate()
    {
        Assert.Equal(new[] { "t1", "t0", "t1", "t1", "t1" }, Regex.Matches(f.Seen["jump"], "\\{\"m\":\"(t[01])\"").Select(m => m.Groups[1].Value));
        Assert.Matches("plays takeoffClip[\\s\\S]*plays landClip[\\s\\S]*plays takeoffClip", f.Seen["clips"]);
        Assert.Contains("ok False", f.Seen["atc"]);
        Assert.Contains("ok True", f.Seen["aguc"]);
        Assert.Contains("virtualCamera", f.Seen["virtual"]);
        Assert.DoesNotContain("virtualCamera", f.Seen["live"]);
    }

    // D1/J8: the senders that a scene's buttons call reach the drone's side.
    [Fact]
    public void CommandSendersReachTheServer()
    {
        foreach (string m in new[] { "{\"m\":\"nh_start\",\"p\":null}", "{\"m\":\"record\",\"p\":null}", "{\"m\":\"stoprecord\",\"p\":null}",
            "{\"m\":\"ZOOM_IN\",\"p\":{\"s\":5}}" })
        {
            Assert.Contains(m, f.Seen["senders"]);
        }
    }

    // E1/J30, J31, J29, D2/J6: the 3D cockpit's PilotCockpitUI relays keys, the right armrest stick (forward as F) and joystick each
    // 0.1 s with "inputDisk", the move slider, presets, the control switch, take-off and land through InputCotrol; the control-mode
    // button; cmdstatus hides the controls.
    [Fact]
    public void PilotCockpitUiFliesAndSwitches()
    {
        string s = f.Seen["3d"];
        Assert.Contains("{\"yaw\":0,\"pitch\":0,\"roll\":-100,\"gaz\":0,\"ut\":1,\"isForGimbal\":0}", s);
        Assert.Contains("{\"yaw\":0,\"pitch\":0,\"roll\":0,\"gaz\":-50,\"ut\":1,\"isForGimbal\":0}", s);
        Assert.Contains("{\"yaw\":50,\"pitch\":0,\"roll\":0,\"gaz\":0,\"ut\":1,\"isForGimbal\":0}", s);
        Assert.Contains("{\"m\":\"inputDisk\",\"p\":{\"x\":250.0,\"y\":0.0,\"tx\":0.0,\"ty\":0.0}}", s);
        Assert.Contains("{\"m\":\"move\",\"p\":{\"move\":0.75}}", s);
        Assert.Matches("\"Normal\".*\"index\":1\\}[\\s\\S]*\"Sport\".*\"index\":2\\}", s);
        Assert.Matches("\"n\":\"control\",\"v\":1[\\s\\S]*\"n\":\"control\",\"v\":0", s);
        Assert.Equal(new[] { "t1", "t0", "t1" }, Regex.Matches(s, "\\{\"m\":\"(t[01])\"").Select(m => m.Groups[1].Value));
        Assert.Contains("ControlModeText \"Control 2\"", f.Seen["mode"]);
        Assert.DoesNotContain("controlObject", f.Seen["3d off"]);
    }

    // E2/J29: the mouse turns the cockpit camera.
    [Fact]
    public void MouseLooksAround()
    {
        Assert.InRange(Flight.Vector(f.Seen["look"])[1], 1, 179);
    }

    // D2/J2: the twin on-screen sticks send "multi"; their sprites follow who holds the controls.
    [Fact]
    public void MobileTwinSticksFly()
    {
        Assert.Contains("{\"yaw\":50,\"pitch\":0,\"roll\":0,\"gaz\":0,\"ut\":1,\"isForGimbal\":0}", f.Seen["mobile"]);
        Assert.Contains("{\"yaw\":0,\"pitch\":0,\"roll\":0,\"gaz\":-60,\"ut\":1,\"isForGimbal\":0}", f.Seen["mobile"]);
        Assert.Matches("ok mainPilotLeftSprite [\\s\\S]*ok coPilotLeftSprite [\\s\\S]*ok False", f.Seen["mobile sprite"]);
    }

    // D2/J3: the gamepad alone sends "multi" every frame, zeros included, the right stick up as negative gaz.
    [Fact]
    public void GamepadAloneFlies()
    {
        string s = f.Seen["gamepad"];
        Assert.Contains("{\"yaw\":50,\"pitch\":0,\"roll\":0,\"gaz\":0,\"ut\":1,\"isForGimbal\":0}", s);
        Assert.Contains("{\"yaw\":0,\"pitch\":0,\"roll\":0,\"gaz\":-40,\"ut\":1,\"isForGimbal\":0}", s);
        Assert.True(Flight.Count(s.Substring(s.LastIndexOf("\"gaz\":-40")), "\"roll\":0,\"gaz\":0") > 3);
    }

    // E1/J20, E1/J16, C/J47: the headset put on and taken off sets "headSet"; in first person the head aims the camera while the
    // screen is fixed; the screen mode goes off, and is forced off and locked without control.
    [Fact]
    public void HeadsetPresenceAimAndScreenMode()
    {
        Assert.Matches("\"n\":\"headSet\",\"v\":true[\\s\\S]*\"n\":\"headSet\",\"v\":false", f.Seen["vr"]);
        Assert.Matches("\"pt_vset_abs\",\"p\":\\{\"tilt\":-(9|10),\"pan\":(19|20),", f.Seen["fpv"]);
        Assert.DoesNotContain("pt_vset_abs", f.Seen["fixed off"]);
        Assert.Contains("[button \"Fixed screen\", disabled]", f.Seen["screen mode"]);
    }
}
