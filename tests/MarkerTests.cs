// The AR marker and auto-fly jobs (E2/J1-J12, J15, J16; D1/J14, J15; C/J53's address sent), run through the player program against the
// server stand-in: the main pilot and the copilot in the cockpit of a free flight with the pro tier and auto-flight, the console as the
// drone and the operator, an observer who comes in at the end. What they showed is kept by step, and each job asserts on its own steps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public sealed class MarkerRun : MapRun
{
    internal const string Tools = "CockpitCanvas/ToolBar/ButtonBase/", Panel = "PilotScreen(Clone)/Panels/rootGlobal/BottomCenterPanel(Clone)",
        Page = Panel + "/MarkersPage", Map = "PilotScreen(Clone)/Map", Model = "cockpitForAvatars(Clone)/Map", AR = "Managers/ClientARObjectManager/arParent";

    public MarkerRun()
    {
        Server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        Server.Edit("files/config/pro.json", "\"autoflight\": false", "\"autoflight\": true");
        Server.Edit("sessions.json", "\"key3333\", \"started\": 0", "\"key3333\", \"started\": 1");
        const string none = "\"getPilotIdMarkerLocations\": { \"status\": 1, \"info\": [] }", saved = "\"getPilotIdMarkerLocations\": { \"status\": 1, " +
            "\"info\": [ { \"markerName\": \"Saved\", \"markerLatitude\": 50.0012, \"markerLongitude\": 10.0008, \"markerAltitude\": 0 } ] }";
        Server.Edit("http.json", none, saved);
        A = Xr.SignIn(Server, 1, "1111", "pilot");
        B = Xr.SignIn(Server, 1, "2222", "copilot");
        foreach (LivePlayer p in new[] { A, B })
        {
            p.WaitFor("AddLocalCustomAvatar", p.WaitFor("[scene] cockpit", 0, 90000), 90000);
            Room.Wait(() => Server.Output, "\"m\":\"AddMarker\",\"p\":{\"id\":2,");
            Xr.Do(p, "click " + Panel + "/Tabs/MarkersTab", "click CockpitCanvas/ToolBar/MouseButton", "click " + Tools + "AddMarkerButton");
        }
        See("flyShown", A, "show " + Page + "/AutoFly");
        Server.Edit("http.json", saved, none);
        See("saved", A, "show " + Page + "/PlaceList");
        See("tabs", A, "show " + Panel + "/Tabs");

        Send("point " + Map + " 0.75 0.6", "\"m\":\"AddMarker\",\"p\":{\"id\":3,");
        Copilot("point " + Map + " 0.25 0.4", "\"m\":\"AddMarker\",\"p\":{\"id\":4,");
        foreach (var (name, p) in new[] { ("A", A), ("B", B) })
        {
            See("list" + name, p, "show " + Page + "/PlaceList");
            See("map" + name, p, "look " + Map + "/Markers/MarkerMapItem(Clone)");
            See("3d" + name, p, "show " + AR);
        }

        Send("click " + Page + "/PlaceList/MarkerItem(Clone)", "\"m\":\"MarkerSelect\"");
        See("selectedList", B, "look " + Page + "/PlaceList/MarkerItem(Clone)");
        See("selectedMap", B, "look " + Model + "/Markers/MarkerMapItem(Clone)");
        See("selected3d", B, "show " + AR + "/ARMarker(Clone)");
        See("flyEnabled", B, "show " + Page + "/AutoFly");

        Send("click " + Page + "/AutoFly/FlyButton", "\"m\":\"dest_points\"");
        See("flying", A, "look " + Page + "/AutoFly/FlyButton");
        Drone("pub 1 dest_start");
        See("started", B, "look " + Page + "/AutoFly/FlyButton");
        Send("click " + Page + "/AutoFly/FlyButton", "\"m\":\"dest_cancel\"");
        See("cancelled", B, "look " + Page + "/AutoFly/FlyButton");

        Drone("rv 1 activeMarkerMissionId 5");
        Room.Wait(() => Server.Output, "/files/media1.png");
        A.Do("wait 1");
        Send("click " + Page + "/PlaceList/FixedItem(Clone)", "\"isFixed\":true");
        See("fixedList", B, "show " + Page + "/PlaceList");
        See("detail", A, "show " + Map + "/PlaceDetail");
        See("detailImage", A, "look " + Map + "/PlaceDetail/Image");
        See("fixed3d", B, "show " + AR + "/ARMarkerImage(Clone)");
        See("image3d", B, "get " + AR + "/ARMarkerImage(Clone) ARMarker3DItem.imageRenderer.material.mainTexture.width");
        int flights = Regex.Matches(Server.Output, "dest_points").Count;
        Xr.Do(A, "click " + Page + "/AutoFly/FlyButton", "wait 1");
        Seen["fixedFlights"] = (Regex.Matches(Server.Output, "dest_points").Count - flights).ToString();

        Xr.Do(A, "click " + Tools + "RemoveMarkerButton", "click " + Page + "/PlaceList/FixedItem(Clone)");
        Send("click " + Page + "/PlaceList/MarkerItem(Clone)", "\"m\":\"RemoveMarker\",\"p\":{\"id\":1}");
        Xr.Do(B, "click " + Tools + "RemoveMarkerButton");
        Copilot("click " + Page + "/PlaceList/MarkerItem(Clone)", "\"m\":\"RemoveMarker\",\"p\":{\"id\":2}");
        See("removedA", A, "show " + Page + "/PlaceList");
        See("removedB", B, "show " + Page + "/PlaceList");

        // The drone away from the map centre, 10 m up, heading north (the session's declination is 3.5): level, a click on the sky adds
        // nothing; tilted 30 degrees down, a click at the centre adds marker 5 on the ground ahead.
        Drone("ext 1 xy {\"lng\":10.002,\"lat\":50.0012,\"alt\":10.0,\"rId\":1}", "pub 1 pt_cur {\"p\":-3.5,\"t\":0.0,\"r\":0.0}",
            "pub 1 takeoffstatus {\"s\":1,\"t\":1}");
        Xr.Do(A, "click " + Tools + "AddMarkerButton");
        int sky = Server.Output.Length;
        Xr.Do(A, "point CockpitCanvas/VideoPanel 0.5 0.75", "wait 1");
        Seen["sky"] = Server.Output.Substring(sky);
        Drone("pub 1 pt_cur {\"p\":-3.5,\"t\":-30.0,\"r\":0.0}");
        Send("point CockpitCanvas/VideoPanel 0.5 0.5", "\"m\":\"AddMarker\",\"p\":{\"id\":5,");
        Xr.Do(A, "culture de-DE", "click " + Tools + "LocationButton");
        Send("point CockpitCanvas/VideoPanel 0.5 0.3", "\"m\":\"locAdres\"");
        See("addressA", A, "show LocationAddress");
        See("addressB", B, "show LocationAddress");
        A.Do("culture en-US");

        Drone("pub 1 gps_lla {\"lat\":50.0012,\"lng\":10.0012,\"alt\":5.0,\"uId\":7,\"type\":1,\"name\":\"Admin\"}");
        Room.Wait(() => Server.Output, "\"m\":\"AddMarker\",\"p\":{\"id\":6,");
        B.Do("wait 1");
        See("unit", B, "show " + AR + "/ARMarkerGround(Clone)");
        See("unitMap", B, "look " + Map + "/Markers/MarkerMapItem(Clone)");
        Server.Type("pub 1 gps_lla {\"lat\":50.0013,\"lng\":10.0013,\"alt\":5.0,\"uId\":7,\"type\":1,\"name\":\"Admin\"}");
        B.Do("wait 1.5");
        See("unitMoved", B, "look " + AR + "/ARMarkerGround(Clone)");
        See("unitMapMoved", B, "look " + Map + "/Markers/MarkerMapItem(Clone)");
        Room.Wait(() => Server.Output, "\"m\":\"RemoveMarker\",\"p\":{\"id\":6}");
        B.Do("wait 1");
        See("unitGone", B, "show " + AR);

        Drone("pub 1 AllMarkers {\"markers\":[{\"id\":11,\"name\":\"Unit A\",\"lon\":10.001,\"lat\":50.001,\"type\":2,\"sid\":0}," +
            "{\"id\":12,\"name\":\"Unit B\",\"lon\":10.002,\"lat\":50.0012,\"type\":2,\"sid\":0}]}");
        See("pages", A, "show " + Page);
        A.Do("click " + Page + "/NextButton");
        See("page2", A, "show " + Page);
        See("shifted", A, "look " + Page + "/PlaceList");
        A.Do("click " + Page + "/PrevButton");
        Drone("pub 1 MarkerSelect {\"id\":12,\"isFixed\":false}");
        See("turned", B, "show " + Page);

        See("spin", A, "look " + AR + "/ARMarker(Clone)");
        See("air", A, "look ARView/ARAirObject");
        A.Do("wait 1");
        See("spun", A, "look " + AR + "/ARMarker(Clone)");
        See("airSpun", A, "look ARView/ARAirObject");
        See("light", A, "get ARView/ARLight Light.intensity");
        See("lightAngle", A, "look ARView/ARLight");

        Send("click " + Model + "/MaximizeButton", "changeMapSize");
        See("halved", B, "look " + Map + "/Markers/MarkerMapItem(Clone)");
        Drone("pub 1 refPoint {\"lng\":10.002,\"lat\":50.0015}");
        See("refPoint", B, "look " + Map + "/ReferencePoint");
        Server.Edit("http.json", "\"top_left\": { \"longitude\": \"10.000\"", "\"top_left\": { \"longitude\": \"9.999\"");
        int from = B.Output.Length;
        Server.Type("ext 1 mapready");
        B.WaitFor("Reloading map data", from);
        B.Do("wait 1");
        See("relaid", B, "look " + Map + "/Markers/MarkerMapItem(Clone)");
        See("refRelaid", B, "look " + Map + "/ReferencePoint");
        Drone("pub 1 refPointRemoved");
        See("refPointGone", B, "show " + Map);

        Server.Edit("files/config/pro.json", "\"autoflight\": true", "\"autoflight\": false");
        from = Server.Output.Length;
        LivePlayer C = Xr.SignIn(Server, 1, "3333", "observer");
        from = Room.Wait(() => Server.Output, "<< 1 PublicMessage {\"m\":\"AllMarkers\"", from, 90000);
        Seen["allMarkers"] = Server.Output.Substring(from);
        C.WaitFor("[scene] cockpit", 0, 90000);
        C.Do("wait 2");
        See("joined", C, "get ARMarkerManager.Instance.MakerDictionary.Keys");
        See("panelC", C, "show " + Panel);
        Drone("pub 1 AllMarkers {\"markers\":[]}");
        See("cleared", B, "show " + Page + "/PlaceList");
        See("clearedMap", B, "show " + Map + "/Markers");
        See("clearedC", C, "get ARMarkerManager.Instance.MakerDictionary.Count");
        C.Dispose();
    }

    // The drone's or the operator's lines on the console, then a while for the players.
    void Drone(params string[] lines)
    {
        Console(lines);
        A.Do("wait 1");
    }

    // The copilot's action, then what the server received, then a while for the pilot.
    void Copilot(string command, string received)
    {
        int from = Server.Output.Length;
        B.Type(command);
        Room.Wait(() => Server.Output, received, from);
        A.Do("wait 1");
    }
}

public class MarkerTests : IClassFixture<MarkerRun>
{
    readonly Dictionary<string, string> seen;
    readonly string log, pilot;

    public MarkerTests(MarkerRun run)
    {
        seen = run.Seen;
        log = run.Server.Output;
        pilot = run.A.Output;
    }

    // What a command printed, line by line.
    static string[] Lines(string output) => output.Split('\n').SkipWhile(l => !l.StartsWith("> ")).Skip(1).Where(l => l != "").ToArray();

    // E2/J1, D1/J14: a click on the mini-map with the add tool: the main pilot adds marker 3 and sends "AddMarker"; the copilot's click
    // sends "AddMarkerRequest", which the main pilot applies and shares as marker 4. Both lists, maps and 3D views show them where clicked.
    [Fact]
    public void MapClickAddsAMarkerForTheRoom()
    {
        Assert.Contains("<< 1 PublicMessage {\"m\":\"AddMarker\",\"p\":{\"id\":3,\"name\":\"Left Pilot\",\"lon\":10.00176", log);
        Assert.Contains("<< 2 PublicMessage {\"m\":\"AddMarkerRequest\",\"p\":{\"id\":0,\"name\":\"Right Pilot\",\"lon\":10.00123", log);
        Assert.Contains("<< 1 PublicMessage {\"m\":\"AddMarker\",\"p\":{\"id\":4,\"name\":\"Right Pilot\",\"lon\":10.00123", log);
        foreach (string name in new[] { "A", "B" })
        {
            Assert.Matches("Number \"3\"\\s+Name \"Left Pilot\"[\\s\\S]*Number \"4\"\\s+Name \"Right Pilot\"", seen["list" + name]);
            Assert.Matches("position \\(111.00, 25.00, 0.00\\).*\\n.*position \\(-111.00, -25.00, 0.00\\)", seen["map" + name]);
            Assert.Matches("Title \"<size=200>3</size>\\\\nLeft Pilot\"[\\s\\S]*Title \"<size=200>4</size>\\\\nRight Pilot\"", seen["3d" + name]);
        }
    }

    // E2/J2: with the add tool and the drone in the air, a click on the video adds a marker where the ray from the drone through the AR
    // camera meets the ground: none for a click on the sky; with the drone at (117.01, 32.81, 73.03) tilted 30 degrees down, the centre
    // is straight ahead, 32.81 / tan 30 = 56.83 further north.
    [Fact]
    public void VideoClickAddsAMarkerAtTheGroundPoint()
    {
        Assert.DoesNotContain("AddMarker", seen["sky"]);
        Assert.Matches("<< 1 PublicMessage \\{\"m\":\"AddMarker\",\"p\":\\{\"id\":5,\"name\":\"Left Pilot\",\"lon\":10\\.00200\\d*,\"lat\":50\\.001356\\d*," +
            "\"px\":117\\.01\\d*,\"py\":150\\.0,\"pz\":129\\.86\\d*,\"type\":2", log);
        Assert.Contains("position (117.01, 150.00, 129.86)", seen["spin"]);
    }

    // E2/J3, D1/J14: the remove tool removes map marker 1 ("RemoveMarker") and, from the copilot, marker 2 ("RemoveMarkerRequest", applied by
    // the main pilot); a click on fixed marker 1 removes nothing, though map marker 1 then still stood.
    [Fact]
    public void RemoveToolRemovesMapMarkersOnly()
    {
        Assert.Single(Regex.Matches(log, "<< 1 PublicMessage \\{\"m\":\"RemoveMarker\",\"p\":\\{\"id\":1\\}"));
        Assert.Contains("<< 2 PublicMessage {\"m\":\"RemoveMarkerRequest\",\"p\":{\"id\":2}}", log);
        Assert.Contains("<< 1 PublicMessage {\"m\":\"RemoveMarker\",\"p\":{\"id\":2}}", log);
        foreach (string name in new[] { "A", "B" })
        {
            Assert.Matches("^[^F]*Number \"3\"[^F]*Number \"4\"[^F]*FixedItem[^M]*\"Water Tower\"[^M]*\"North Gate\"\\s*$", seen["removed" + name]);
        }
    }

    // E2/J4, D1/J14: a list click selects the marker on both clients ("MarkerSelect"): list, map and 3D highlight, the fly button enables;
    // a remote selection turns the list to its page; a fixed image marker opens the detail with its name, number and image.
    [Fact]
    public void SelectionHighlightsEverywhereAndOpensAFixedImagesDetail()
    {
        Assert.Contains("<< 1 PublicMessage {\"m\":\"MarkerSelect\",\"p\":{\"id\":1,\"isFixed\":false}}", log);
        Assert.Contains("sprite selectSprite", Lines(seen["selectedList"])[0]);
        Assert.Contains("sprite _buttonSelected", Lines(seen["selectedMap"])[0]);
        Assert.Contains("Selected", seen["selected3d"]);
        Assert.Contains("FlyButton [button \"Fly\"]", seen["flyEnabled"]);
        Assert.Contains("PageText \"2/2\"", seen["turned"]);
        Assert.Matches("Number \"1\"\\s+Header \"Water Tower\"", seen["detail"]);
        Assert.Contains("image 4x3", seen["detailImage"]);
    }

    // E2/J5, D1/J14: the main pilot shares the set ("AllMarkers") when a user enters, and the newcomer holds it; an empty set clears the map
    // markers on every client and leaves the fixed ones.
    [Fact]
    public void TheRoomsSetReachesNewcomersAndAnEmptySetClears()
    {
        string[] ids = { "3", "4", "5", "11", "12" };
        Assert.Equal(ids, Regex.Matches(seen["allMarkers"].Split('\n')[0], "\"id\":(\\d+)").Select(m => m.Groups[1].Value).OrderBy(int.Parse));
        Assert.Equal(ids, Lines(seen["joined"])[0].Split(", ").OrderBy(int.Parse));
        Assert.DoesNotContain("MarkerItem", seen["cleared"]);
        Assert.Equal(2, Regex.Matches(seen["cleared"], "FixedItem").Count);
        Assert.Matches("Markers\\s+MarkerMapItem\\(Clone\\) \\[button \"1\"\\]\\s+MarkerMapItem\\(Clone\\) \\[button \"2\"\\]\\s*$", seen["clearedMap"]);
        Assert.Equal("0", Lines(seen["clearedC"])[0]);
    }

    // E2/J6, D1/J15: an unknown unit's "gps_lla" makes the main pilot add it ("Admin" shown as "Onsite") and share it; the next report moves
    // the 3D marker and the map's on the other client; silent for 5 s, it is removed for all.
    [Fact]
    public void GroundUnitsAreLiveMarkers()
    {
        Assert.Contains("<< 1 PublicMessage {\"m\":\"AddMarker\",\"p\":{\"id\":6,\"name\":\"Onsite\",\"lon\":10.0012,\"lat\":50.0012,", log);
        Assert.Contains("\"type\":1,\"sid\":7}}", log);
        Assert.Contains("Title \"<size=200>6</size>\\nOnsite\"", seen["unit"]);
        Assert.Matches("position \\(-128.06, 72.20, 0.00\\).* sprite buttonAdmin", seen["unitMap"]);
        Assert.Contains("position (-46.85, 150.00, 109.45)", seen["unitMoved"]);
        Assert.Matches("position \\(-85.39, 108.20, 0.00\\).* sprite buttonAdmin", seen["unitMapMoved"]);
        Assert.Contains("<< 1 PublicMessage {\"m\":\"RemoveMarker\",\"p\":{\"id\":6}}", log);
        Assert.DoesNotContain("ARMarkerGround", seen["unitGone"]);
    }

    // E2/J7: "activeMarkerMissionId" loads the mission's markers ("MissionMarkers") as fixed markers on both clients; the image marker's
    // picture comes from the server onto its 3D marker.
    [Fact]
    public void MissionMarkersLoadAsFixedMarkersWithTheirImage()
    {
        Assert.Contains("getMissionMarker&mission_id=5&sessionkey=key1111", log);
        Assert.Matches("FixedItem\\(Clone\\) \\[button\\]\\s+Label\\s+Number \"1\"\\s+Name \"Water Tower\"\\s+FixedItem\\(Clone\\) \\[button\\]\\s+Label\\s+" +
            "Number \"2\"\\s+Name \"North Gate\"", seen["fixedList"]);
        Assert.Contains("Title \"Water Tower\"", seen["fixed3d"]);
        Assert.Equal("4", Lines(seen["image3d"])[0]);
    }

    // E2/J8: on entering the cockpit each pilot's saved markers ("MarkersLoad") are added again: the main pilot's directly, the copilot's
    // through its request.
    [Fact]
    public void SavedMarkersComeBackInTheCockpit()
    {
        Assert.Contains("getPilotIdMarkerLocations&pilotId=11&sfsRoomId=1", log);
        Assert.Contains("getPilotIdMarkerLocations&pilotId=12&sfsRoomId=1", log);
        Assert.Contains("<< 2 PublicMessage {\"m\":\"AddMarkerRequest\",\"p\":{\"id\":0,\"name\":\"Right Pilot\",\"lon\":10.000800132751465,\"lat\":50.00120162963867", log);
        Assert.Matches("Number \"[12]\"\\s+Name \"(Left|Right) Pilot\"[\\s\\S]*Number \"[12]\"\\s+Name \"(Left|Right) Pilot\"", seen["saved"]);
        Assert.Contains("Left Pilot", seen["saved"]);
        Assert.Contains("Right Pilot", seen["saved"]);
    }

    // E2/J9: seven markers make two pages of six; Next turns to "2/2", shifting the list by a page's width, and shows Prev instead.
    [Fact]
    public void TheListHasSixAPage()
    {
        Assert.Equal(7, Regex.Matches(seen["pages"], "Item\\(Clone\\)").Count);
        Assert.Matches("NextButton \\[button \">\"\\]\\s+PageText \"1/2\"", seen["pages"]);
        Assert.DoesNotContain("PrevButton", seen["pages"]);
        Assert.Matches("PrevButton \\[button \"<\"\\]\\s+PageText \"2/2\"", seen["page2"]);
        Assert.DoesNotContain("NextButton", seen["page2"]);
        Assert.Contains("position (-463.00, 0.00, 0.00)", seen["shifted"]);
    }

    // E2/J10, D1/J15: Fly sends "dest_points" for the selected map marker, a second press "dest_cancel"; the drone's "dest_start" turns the
    // other client's button on and the cancel turns it off; with a fixed marker selected nothing is sent. With "autoflight" the auto-mission
    // tab stays, and the fly button shows for the markers already there when the list opens; without it (the observer's later config) the
    // tab hides and the markers page shows.
    [Fact]
    public void FlyButtonFliesToTheSelectedMarkerAndCancels()
    {
        Assert.Contains("<< 1 PublicMessage {\"m\":\"dest_points\",\"p\":{\"lng\":10.000800132751465,\"lat\":50.00120162963867,\"type\":0}}", log);
        Assert.Contains("sprite autofly_stop_button", seen["flying"]);
        Assert.Contains("sprite autofly_stop_button", seen["started"]);
        Assert.Contains("<< 1 PublicMessage {\"m\":\"dest_cancel\"", log);
        Assert.Contains("sprite autofly_start_button", seen["cancelled"]);
        Assert.Equal("0", seen["fixedFlights"]);
        Assert.Contains("AutoMissionTab", seen["tabs"]);
        Assert.Contains("FlyButton", seen["flyShown"]);
        Assert.DoesNotContain("AutoMission", seen["panelC"]);
        Assert.Contains("MarkersPage", seen["panelC"]);
    }

    // E2/J11: the 3D markers stand under the AR parent at their projected places and the config's AR height, spin, and the selected one
    // shows its ring; the AR air object spins too.
    [Fact]
    public void ThreeDMarkersStandAtTheirPlacesAndSpin()
    {
        Assert.Matches("position \\(60.90, 150.00, 25.29\\)[\\s\\S]*position \\(-117.07, 150.00, 0.20\\)", seen["spin"]);
        Assert.NotEqual(Lines(seen["spin"])[0], Lines(seen["spun"])[0]);
        Assert.NotEqual(Lines(seen["air"])[0], Lines(seen["airSpun"])[0]);
        Assert.Matches("Title \"<size=200>1</size>\\\\n(Left|Right) Pilot\"\\s+Body\\s+Image\\s+Selected", seen["selected3d"]);
    }

    // E2/J12: the map layer halves the map markers (not the fixed ones) while the cockpit's map is maximized, lays them out again on new map
    // data, the reference point with them, and shows the reference point while one is set.
    [Fact]
    public void MapLayerFollowsSizeMapDataAndReferencePoint()
    {
        string[] halved = Lines(seen["halved"]);
        Assert.Contains("position (111.00, 25.00, 0.00) rotation (0.00, 0.00, 0.00) scale (0.50, 0.50, 0.50)", halved[0]);
        Assert.Contains("position (426.61, -179.80, 0.00) rotation (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00)", halved[2]);
        Assert.Contains("position (213.28, 180.20, 0.00)", seen["refPoint"]);
        Assert.Contains("position (243.16, 25.00, 0.00)", Lines(seen["relaid"])[0]);
        Assert.Contains("position (319.87, 180.20, 0.00)", seen["refRelaid"]);
        Assert.DoesNotContain("ReferencePoint", seen["refPointGone"]);
    }

    // E2/J15: the AR light takes the room's brightness and sun angles ("SVS").
    [Fact]
    public void ARLightFollowsTheRoomsSun()
    {
        Assert.Equal("0.8", Lines(seen["light"])[0]);
        Assert.Contains("rotation (45.00, 300.00, 0.00)", seen["lightAngle"]);
    }

    // E2/J16: the AR check finds a device without AR.
    [Fact]
    public void ARCheckFindsNoAR() => Assert.Contains("Unsupported ar state False", pilot);

    // C/J53, D1/J20: with the location tool a click on the video asks for the clicked point's address ("LocationAddress"), shows it and
    // sends "locAdres"; the other client shows it too. A click in the middle column is straight ahead of the drone heading north:
    // its longitude, 35.18 further north, asked with a decimal point though the device's locale writes a decimal comma.
    [Fact]
    public void LocationToolShowsAndSendsTheClickedPointsAddress()
    {
        Assert.Matches("getLatLngAddress&lat=50\\.0012965\\d*&lng=10\\.002(0{5}\\d*)?&", log);
        Assert.Matches("<< 1 PublicMessage \\{\"m\":\"locAdres\",\"p\":\\{\"x\":117\\.01\\d*,\"y\":[-\\dE.]+,\"z\":108\\.21\\d*,\"add\":\"Local test field\"\\}\\}", log);
        Assert.Contains("AddressLabel \"Local test field\"", seen["addressA"]);
        Assert.Contains("AddressLabel \"Local test field\"", seen["addressB"]);
    }
}
