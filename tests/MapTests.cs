// The map jobs (E1/J40-J46; C/J52 and D1/J20's screen lock; C/J53's address received), run through the player program against the
// server stand-in. Each run signs two players in, takes them through the briefing and, where the job is there, to the cockpit; what they
// showed is kept by step, and each job asserts on its own steps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public abstract class MapRun : IDisposable
{
    internal readonly ServerRun Server = new ServerRun();
    internal LivePlayer A, B;
    internal readonly Dictionary<string, string> Seen = new Dictionary<string, string>();
    // A scene change on a busy machine.
    const int Slow = 90000;

    // A and B sign in with their codes ("1111 pilot") and the pro tier, and meet in the briefing scene.
    protected void Meet(string a, string b, string scene)
    {
        A = new LivePlayer(Room.Player(Server, 1), Room.SignIn(a.Split(' ')[0], a.Split(' ')[1]));
        System.Threading.Thread.Sleep(1000);
        B = new LivePlayer(Room.Player(Server, 1), Room.SignIn(b.Split(' ')[0], b.Split(' ')[1]));
        A.WaitFor("[scene] " + scene + " ", 0, Slow);
        B.WaitFor("[scene] " + scene + " ", 0, Slow);
        A.Do("wait 1");
    }

    protected void Cockpit()
    {
        A.Type("click BriefingCanvas/ReadyButton");
        A.WaitFor("AddLocalCustomAvatar", A.WaitFor("[scene] cockpit", 0, Slow), Slow);
        B.WaitFor("[scene] cockpit", 0, Slow);
        A.Do("wait 2");
    }

    protected void Console(params string[] lines) => Array.ForEach(lines, Server.Type);

    // A's action, then what the server received, then a while for B.
    protected void Send(string command, string received)
    {
        int from = Server.Output.Length;
        A.Type(command);
        Room.Wait(() => Server.Output, received, from);
        B.Do("wait 1");
    }

    private protected void See(string step, LivePlayer p, string command) => Seen[step] = p.Do(command);

    public void Dispose()
    {
        A?.Dispose();
        B?.Dispose();
        Server.Dispose();
    }
}

// The pilot and the copilot in the cockpit of a free flight (mode "1") whose mission holds a portal; the normal map is a 2 x 1 image.
public sealed class CockpitMapRun : MapRun
{
    internal const string Model = "cockpitForAvatars(Clone)/Map", Screen = "PilotScreen(Clone)/Map";

    public CockpitMapRun()
    {
        Server.Edit("files/mission1.json", "[]", "[{ \"objectID\": 3, \"id\": 1, \"latitude\": \"50.001\", \"longitude\": \"10.001\", \"altitude\": \"0\", \"rotation\": \"0\" }]");
        var png = new byte[24];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
        png[19] = 2;
        png[23] = 1;
        File.WriteAllBytes(Path.Combine(Server.DataDir, "files", "map.png"), png);
        Meet("1111 pilot", "2222 copilot", "mission2d");
        Cockpit();
        See("path", A, "look " + Screen + "/Objects/Root/MapDot(Clone)");
        See("pathArrow", A, "look " + Screen + "/DroneArrow");
        Console("ext 1 xy {\"lng\":10.0025,\"lat\":50.0015,\"alt\":10.0,\"rId\":1}", "pub 1 pt_cur {\"p\":30.0,\"t\":0.0,\"r\":0.0}");
        A.Do("wait 2.5");
        See("arrow", A, "look " + Model + "/DroneArrow");
        See("trail", A, "look " + Model + "/Objects/Root/MapDot(Clone)");
        Console("ext 1 xy {\"lng\":10.00251,\"lat\":50.0015,\"alt\":10.0,\"rId\":1}", "ext 1 xy {\"lng\":10.0005,\"lat\":50.0005,\"alt\":10.0,\"rId\":2}");
        A.Do("wait 2.5");
        See("moved", A, "look " + Model + "/DroneArrow");
        See("trailMoved", A, "look " + Model + "/Objects/Root/MapDot(Clone)");
        int from = A.Output.Length;
        Console("ext 1 mapready");
        A.WaitFor("Reloading map data", from);
        A.Do("wait 1");
        See("rebuilt", A, "show " + Model + "/Objects");
        See("satellite", A, "look " + Model + "/MapImage");
        Send("click " + Model + "/ViewButton", "\"m\":\"changeMap\"");
        foreach (var (name, p) in new[] { ("A", A), ("B", B) })
        {
            See("normal" + name, p, "look " + Model + "/MapImage");
            See("icons" + name, p, "show " + Model + "/Objects");
        }
        Console("ext 1 p_xy {\"pilot_xy\":[{\"id\":21,\"nn\":\"Red\",\"lng\":10.001,\"lat\":50.001,\"alt\":5.0,\"rot\":90.0,\"seq\":0}," +
            "{\"id\":22,\"nn\":\"Blue\",\"lng\":10.002,\"lat\":50.0015,\"alt\":5.0,\"rot\":0.0,\"seq\":0}]}",
            "pub 1 locAdres {\"x\":{\"$t\":\"float\",\"v\":1.5},\"y\":{\"$t\":\"float\",\"v\":2},\"z\":{\"$t\":\"float\",\"v\":30},\"add\":\"Main Street 1\"}");
        A.Do("wait 0.5");
        Console("ext 1 p_xy {\"pilot_xy\":[{\"id\":21,\"nn\":\"Red\",\"lng\":10.0012,\"lat\":50.0012,\"alt\":5.0,\"rot\":45.0,\"seq\":0}," +
            "{\"id\":22,\"nn\":\"Blue\",\"lng\":10.0025,\"lat\":50.0018,\"alt\":5.0,\"rot\":180.0,\"seq\":0}]}");
        A.Do("wait 1.5");
        See("drones", A, "look " + Model + "/Drones/DroneIcon(Clone)");
        See("trails", A, "show " + Model + "/Drones");
        See("addressA", A, "show LocationAddress");
        See("addressB", B, "show LocationAddress");
        A.Do("wait 7.5");
        See("silent", A, "show " + Model + "/Drones");
        See("labelsSilent", A, "show Managers/GameStateManager/VirtualObjects/DroneManager");
        Console("ext 1 p_xy {\"pilot_xy\":[{\"id\":21,\"nn\":\"Red\",\"lng\":10.0012,\"lat\":50.0012,\"alt\":5.0,\"rot\":45.0,\"seq\":0}]}");
        A.Do("wait 1.5");
        See("back", A, "look " + Model + "/Drones/DroneIcon(Clone)");
        See("labelsBack", A, "show Managers/GameStateManager/VirtualObjects/DroneManager");
        See("addressLater", B, "show LocationAddress");
    }
}

public class CockpitMapTests : IClassFixture<CockpitMapRun>
{
    readonly Dictionary<string, string> seen;
    readonly string log;

    public CockpitMapTests(CockpitMapRun run)
    {
        seen = run.Seen;
        log = run.Server.Output;
    }

    // E1/J40: this room's "xy" moves the arrow to (centre - coordinate) x factor with a dot past 10 units, another room's is ignored,
    // "pt_cur" turns it to 90 - heading; "mapready" rebuilds the icons (mode "1" draws the takeoff icon, not the mission's portal).
    [Fact]
    public void ArrowFollowsThisRoomsDroneWithATrailTurnsAndTheMapRebuilds()
    {
        Assert.Contains("position (426.61, 180.20, 0.00) rotation (0.00, 0.00, 56.50)", seen["arrow"]);
        Assert.Contains("position (426.61, 180.20, 0.00)", seen["trail"]);
        Assert.Contains("position (430.88, 180.20, 0.00)", seen["moved"]);
        Assert.Single(Regex.Matches(seen["trailMoved"], "position "));
        Assert.Matches("Root\\s+TakeoffIcon\\(Clone\\)\\s*$", seen["rebuilt"]);
    }

    // E1/J43: the view button shows the normal map without icons and sends "changeMap"; the other client follows.
    [Fact]
    public void ViewButtonSwapsToTheNormalMapForBoth()
    {
        Assert.Contains("image 1x1", seen["satellite"]);
        Assert.Contains("\"m\":\"changeMap\",\"p\":{\"mapid\":0}", log);
        foreach (string name in new[] { "A", "B" })
        {
            Assert.Contains("image 2x1", seen["normal" + name]);
            Assert.DoesNotContain("Root", seen["icons" + name]);
        }
    }

    // E1/J45: the pilot screen's map asks for the earlier flight path and draws it; the arrow ends at its last point.
    [Fact]
    public void PilotScreenDrawsTheEarlierFlightPath()
    {
        Assert.Contains("getFlightPositionRecords&sfsRoomId=1&code=1111&missionId=1&levelId=1", log);
        Assert.Matches("position \\(-426.72, -179.80, 0.00\\).*\\n.*position \\(-213.39, -143.80, 0.00\\)", seen["path"]);
        Assert.Contains("position (-213.39, -143.80, 0.00)", seen["pathArrow"]);
    }

    // E1/J46: "p_xy" with two drones gives each an icon of its colour, moving and turning with its updates and leaving dots; silent for
    // 7 s, the icons hide, and the next update shows the icon and the drone's label again.
    [Fact]
    public void OtherDronesHaveColouredIconsWithTrailsThatHideWhenSilent()
    {
        Assert.Matches("position \\(-128.06, 72.20, 0.00\\) rotation \\(0.00, 0.00, 45.00\\).* RGBA\\(0.733, 0.890, 1.000, 1.000\\)\\n" +
            "position \\(426.61, 288.20, 0.00\\) rotation \\(0.00, 0.00, 270.00\\).* RGBA\\(0.933, 0.706, 1.000, 1.000\\)", seen["drones"]);
        Assert.True(Regex.Matches(seen["trails"], "DroneDot").Count > 10);
        Assert.DoesNotContain("DroneIcon", seen["silent"]);
        Assert.Contains("position (-128.06, 72.20, 0.00)", seen["back"]);
        Assert.True(Regex.Matches(seen["labelsBack"], "VirtualDrone").Count > Regex.Matches(seen["labelsSilent"], "VirtualDrone").Count, seen["labelsBack"]);
    }

    // C/J53: an address from the room ("locAdres") shows on both clients' label in free flight with the pro tier, for 5 s.
    [Fact]
    public void AddressFromTheRoomShowsForAWhile()
    {
        Assert.Contains("AddressLabel \"Main Street 1\"", seen["addressA"]);
        Assert.Contains("AddressLabel \"Main Street 1\"", seen["addressB"]);
        Assert.DoesNotContain("AddressLabel", seen["addressLater"]);
    }
}

// Two onsite observers (3D seats) in the "mission" briefing of a race: its mission icons, a game state from the room, the tilting screen.
public sealed class BriefingTiltRun : MapRun
{
    internal const string Icons = "BriefingCanvas/Map/MapNormal/Objects/Root/";

    public BriefingTiltRun()
    {
        Server.Edit("http.json", "mission1.json", "race1.json");
        Server.Edit("sessions.json", "\"Mode\": \"Enterprise\"", "\"Mode\": \"Race\"");
        Server.Edit("sessions.json", "\"key3333\", \"started\": 0", "\"key3333\", \"started\": 1");
        Server.Edit("sessions.json", "\"pilotType\": \"copilot\"", "\"pilotType\": \"pilot_observer\"");
        Server.Edit("sessions.json", "\"pilotType\": \"observer\", \"seat_role\": \"BACK\", \"pilotInfo\": { \"pilotId\": 13",
            "\"pilotType\": \"pilot_observer\", \"seat_role\": \"BACK\", \"pilotInfo\": { \"pilotId\": 13");
        Meet("2222 copilot", "3333 observer", "mission");
        See("icons", A, "look " + Icons + "DefenseIcon(Clone)");
        See("rings", A, "look " + Icons + "RingIcon(Clone)");
        See("order", A, "show BriefingCanvas/Map");
        int from = A.Output.Length;
        Console("ext 1 gameState {\"rc\":1,\"obsd\":{\"$t\":\"int_array\",\"v\":[12]},\"fs\":{\"$t\":\"float\",\"v\":1},\"bs\":{\"$t\":\"float\",\"v\":1}," +
            "\"ls\":{\"$t\":\"float\",\"v\":1},\"rs\":{\"$t\":\"float\",\"v\":1},\"cmds\":true,\"tf\":false}", "ext 1 mapready");
        A.WaitFor("Reloading map data", from);
        A.Do("wait 1");
        See("defences", A, "look " + Icons + "DefenseIcon(Clone)");
        See("collected", A, "look " + Icons + "RingIcon(Clone)");
        Console("pub 1 pt_cur {\"p\":10.0,\"t\":-20.0,\"r\":0.0}");
        A.Do("wait 1.5");
        foreach (var (name, p) in new[] { ("A", A), ("B", B) })
        {
            See("tilt" + name, p, "look BriefingCanvas");
            See("map" + name, p, "look BriefingCanvas/Map");
            See("screen" + name, p, "show BriefingCanvas");
        }
        Send("click BriefingCanvas/LockButton", "\"m\":\"ScreenLock\",\"p\":{\"lock\":true}");
        Console("pub 1 pt_cur {\"p\":30.0,\"t\":0.0,\"r\":0.0}");
        A.Do("wait 1.5");
        See("lockedTilt", B, "look BriefingCanvas");
        See("lockedMap", B, "look BriefingCanvas/Map");
        See("lockedScreen", B, "show BriefingCanvas");
        See("lockedArrow", B, "look BriefingCanvas/Map/MapNormal/DroneArrow");
    }
}

public class BriefingTiltTests : IClassFixture<BriefingTiltRun>
{
    readonly Dictionary<string, string> seen;

    public BriefingTiltTests(BriefingTiltRun run) => seen = run.Seen;

    // E1/J41: the race mission's portal, defences, disk and rings at their places; after the room's game state (one ring collected,
    // defence 12 destroyed) the rebuilt map swaps those two sprites.
    [Fact]
    public void MissionIconsAndTheCollectedRingAndDestroyedDefence()
    {
        Assert.Matches("PortalIcon\\(Clone\\)\\s+DefenseIcon\\(Clone\\)\\s+DefenseIcon\\(Clone\\)\\s+DiskIcon\\(Clone\\)\\s+RingIcon\\(Clone\\)\\s+RingIcon", seen["order"]);
        Assert.Matches("position \\(42.61, 144.20, 0.00\\).* sprite defense .*\\n.*position \\(298.61, -143.80, 0.00\\).* sprite defense ", seen["icons"]);
        Assert.Matches("position \\(-426.72, 216.20, 0.00\\).* sprite ring .*\\n.* sprite ring ", seen["rings"]);
        Assert.Matches(" sprite defenseDestroyedSprite .*\\n.* sprite defense ", seen["defences"]);
        Assert.Matches(" sprite ringCollectedSprite .*\\n.* sprite ring ", seen["collected"]);
    }

    // C/J52, D1/J20: "pt_cur" tilts the 3D briefing screen; below -12 degrees the map goes up and the header hides. The lock button
    // sends "ScreenLock", and the other client's screen then stays while the arrow still turns.
    [Fact]
    public void ScreenTiltsWithTheCameraAndTheLockHoldsItForBoth()
    {
        foreach (string name in new[] { "A", "B" })
        {
            Assert.Contains("rotation (340.00, 0.00, 0.00)", seen["tilt" + name]);
            Assert.Contains("position (-0.08, 1.74, -0.78) rotation (297.50, 180.00, 0.00)", seen["map" + name]);
            Assert.DoesNotContain("Header", seen["screen" + name]);
        }
        Assert.Contains("rotation (340.00, 0.00, 0.00)", seen["lockedTilt"]);
        Assert.Contains("position (-0.08, 1.74, -0.78)", seen["lockedMap"]);
        Assert.DoesNotContain("Header", seen["lockedScreen"]);
        Assert.Contains("rotation (0.00, 0.00, 56.50)", seen["lockedArrow"]);
    }
}

// The pilot and an observer on a tour (mode "3"): the places in the briefing, then the map sizes in the cockpit.
public sealed class TourMapRun : MapRun
{
    internal const string Tour = "BriefingCanvas/Map/MapTour", Model = "cockpitForAvatars(Clone)/Map";

    public TourMapRun()
    {
        Server.Edit("http.json", "mission1.json", "tour1.json");
        Server.Edit("sessions.json", "\"Mode\": \"Enterprise\"", "\"Mode\": \"Tour\"");
        Server.Edit("sessions.json", "\"key3333\", \"started\": 0", "\"key3333\", \"started\": 1");
        Meet("1111 pilot", "3333 observer", "mission2d");
        See("places", B, "show " + Tour);
        Send("click " + Tour + "/Objects/Root/PlaceButton(Clone)", "\"m\":\"tmap\",\"p\":{\"bId\":4}");
        foreach (var (name, p) in new[] { ("A", A), ("B", B) })
        {
            See("detail" + name, p, "show " + Tour + "/PlaceDetail");
            See("image" + name, p, "look " + Tour + "/PlaceDetail/Image");
            See("selected" + name, p, "look " + Tour + "/Objects/Root/PlaceButton(Clone)");
        }
        Send("click " + Tour + "/PlaceDetail/CloseButton", "\"m\":\"placeClose\"");
        See("closedA", A, "show " + Tour + "/PlaceDetail");
        See("closedB", B, "show " + Tour + "/PlaceDetail");
        Cockpit();
        Send("click " + Model + "/MaximizeButton", "\"m\":\"changeMapSize\",\"p\":{\"bs\":1}");
        foreach (var (name, p) in new[] { ("A", A), ("B", B) })
        {
            See("size" + name, p, "look " + Model);
            See("button" + name, p, "look " + Model + "/MaximizeButton");
            See("icons" + name, p, "look " + Model + "/Objects/Root/PlaceButton(Clone)");
        }
        See("screen", A, "look PilotScreen(Clone)/Map");
        A.Type("click PilotScreen(Clone)/Map/MaximizeButton");
        See("screenBig", A, "look PilotScreen(Clone)/Map");
        See("screenButton", A, "look PilotScreen(Clone)/Map/MaximizeButton");
    }
}

public class TourMapTests : IClassFixture<TourMapRun>
{
    readonly Dictionary<string, string> seen;
    readonly string log;

    public TourMapTests(TourMapRun run)
    {
        seen = run.Seen;
        log = run.Server.Output;
    }

    // E1/J42: a button per place with its number (disabled for the observer), one takeoff icon; a click shows the place's name, text, number and the image
    // served for it, selects the button and sends "tmap"; the observer shows the same; close hides it for both and sends "placeClose".
    [Fact]
    public void PlaceClickShowsItsDetailForBothAndCloseHidesIt()
    {
        Assert.Matches("PlaceButton\\(Clone\\) \\[button \"4\", disabled\\][\\s\\S]*PlaceButton\\(Clone\\) \\[button \"7\", disabled\\]", seen["places"]);
        Assert.Single(Regex.Matches(seen["places"], "TakeoffIcon"));
        foreach (string name in new[] { "A", "B" })
        {
            Assert.Matches("Number \"4\"\\s+Header \"Old Bridge\"\\s+Description \"A stone bridge over the river\"", seen["detail" + name]);
            Assert.Contains("image 1x1", seen["image" + name]);
            Assert.Matches("sprite _buttonSelected .*\\n.*sprite place ", seen["selected" + name]);
            Assert.Contains("not found", seen["closed" + name]);
        }
        Assert.Contains("\"m\":\"placeClose\"", log);
    }

    // E1/J44: the cockpit model's button doubles the map's scale, halves the icons, takes the other sprite and sends "changeMapSize";
    // the observer follows. The pilot screen's button only doubles its own map's size.
    [Fact]
    public void MaximizeEnlargesTheMapForBothAndThePilotScreensOwnMapAlone()
    {
        foreach (string name in new[] { "A", "B" })
        {
            Assert.Contains("scale (0.59, 0.59, 0.59)", seen["size" + name]);
            Assert.Contains("scale (1.50, 1.50, 1.50) sprite imageOff", seen["button" + name]);
            Assert.Matches("scale \\(0.50, 0.50, 0.50\\).*\\n.*scale \\(0.50, 0.50, 0.50\\)", seen["icons" + name]);
        }
        Assert.Contains("size (444.00, 250.00)", seen["screen"]);
        Assert.Contains("size (888.00, 500.00)", seen["screenBig"]);
        Assert.Contains("sprite imageOff", seen["screenButton"]);
        Assert.Single(Regex.Matches(log, "changeMapSize"));
    }
}
