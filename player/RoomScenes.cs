// The room scenes: briefing (mission, mission2d, BriefingRoomAR), cockpit and ControlRoom, and what the persistent managers
// need for them (the prefabs that CockpitLoader and AvatarManager instantiate, the AR object and marker managers).
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the room scenes and the prefab assets of the persistent managers. Each builder fills
/// empty objects with components and then hands the same objects to the feature builders, such as
/// HudScene, MapScene and RaceScene, so that they can add their own parts.
/// </summary>
static class RoomScenes
{
    /// <summary>
    /// The three briefing scene names share one builder, so their layouts differ only where a
    /// feature builder checks the active scene name, as SettingsScene.Briefing does for "mission".
    /// </summary>
    public static void Register()
    {
        Scene("mission", Briefing);
        Scene("mission2d", Briefing);
        Scene("BriefingRoomAR", Briefing);
        Scene("cockpit", Cockpit);
        Scene("ControlRoom", ControlRoom);
        FlightScene.Register();
    }

    // Prefabs of the persistent managers are assets: they stay for the whole run, under an inactive root.
    static GameObject assets;

    /// <summary>
    /// Children of the inactive assets root stay dormant, so their components wake only in the
    /// copies that loaders instantiate. Managers must have created the root before this runs. By
    /// default (keep) the prefab gets the DontDestroyOnLoad component; avatars, the simulator and
    /// the UI prefabs pass false.
    /// </summary>
    static GameObject Asset(string name, bool keep = true)
    {
        GameObject go = Child(assets, name);
        if (keep)
        {
            go.AddComponent<DontDestroyOnLoad>();
        }
        return go;
    }

    /// <summary>
    /// Returns the text component rather than the object, so a caller can store it straight into a
    /// field.
    /// </summary>
    static TMP_Text Tmp(GameObject parent, string name, string text)
    {
        var t = Child(parent, name).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Must run before any call to Asset or PilotScreen, since it creates the assets root they hang
    /// their prefabs under.
    /// </summary>
    public static void Managers(GameObject root)
    {
        assets = Root("Assets", false);
        Object.DontDestroyOnLoad(assets);
        // Expects root to already hold GameStateManager, AvatarManager and CockpitLoader children
        // with their components; a missing one throws a NullReferenceException when it is
        // dereferenced.
        GameObject stateObject = root.transform.Find("GameStateManager").gameObject;
        var state = stateObject.GetComponent<GameStateManager>();
        // Created with a RectTransform, so the cast two lines below succeeds.
        var twitch = new GameObject("TwitchPanel2d", typeof(RectTransform));
        twitch.transform.SetParent(stateObject.transform, false);
        twitch.AddComponent<Image>();
        state.twitchTrans2d = (RectTransform)twitch.transform;
        state.arObjectManager = Child(root, "ClientARObjectManager").AddComponent<ClientARObjectManager>();
        Child(root, "ARMarkerManager").AddComponent<ARMarkerManager>();

        var avatars = root.transform.Find("AvatarManager").GetComponent<AvatarManager>();
        // Each avatar prefab gets Head, RightHand and LeftHand children for the avatar's tracked
        // points. The three prefabs follow the order of the three avatar sprites in the briefing.
        CustomAvatar Avatar(string name)
        {
            var avatar = Asset(name, false).AddComponent<CustomAvatar>();
            avatar.head = Child(avatar.gameObject, "Head").transform;
            avatar.rightHand = Child(avatar.gameObject, "RightHand").transform;
            avatar.leftHand = Child(avatar.gameObject, "LeftHand").transform;
            return avatar;
        }
        avatars.remoteCustomAvatarPrefab = Avatar("AvatarMale1");
        avatars.remoteCustomAvatarPrefab2 = Avatar("AvatarMale2");
        avatars.remoteCustomAvatarPrefab3 = Avatar("AvatarFemale1");

        GameObject loaderObject = root.transform.Find("CockpitLoader").gameObject;
        var loader = loaderObject.GetComponent<CockpitLoader>();
        loader.virtualCamera = Child(loaderObject, "VirtualCamera");
        loader.virtualCamera.AddComponent<Camera>();
        loader.virtualCameraRight = Child(loaderObject, "VirtualCameraRight");
        loader.virtualCameraRight.AddComponent<Camera>();
        // The mono player has one Camera child. The stereo player's LeftCamera and RightCamera go
        // into LiveVideoScreens' fields through the named pairs, while the 360 player gets no
        // camera child.
        GameObject mono = Asset("WebRTCPlayer");
        mono.AddComponent<WebRTCPlayer>();
        Child(mono, "Camera").AddComponent<Camera>();
        loader.webRTCPlayerPrefab = mono;
        GameObject stereo = Asset("WebRTCPlayerStereo");
        stereo.AddComponent<WebRTCPlayer>();
        Add<LiveVideoScreens>(stereo, ("leftCamera", Child(stereo, "LeftCamera").AddComponent<Camera>()),
            ("rightCamera", Child(stereo, "RightCamera").AddComponent<Camera>()));
        loader.webRTCPlayerStereoPrefab = stereo;
        loader.webRTCPlayer360Prefab = Asset("WebRTCPlayer360");
        loader.webRTCPlayer360Prefab.AddComponent<WebRTCPlayer>();
        Set(loader, "video360Prefab", Asset("Video360"));
        loader.simulatorPrefab = Asset("Simulator", false);
        loader.simulatorPrefab.AddComponent<SimulationManager>();
        // The pilot screens receive this prefab's ButtonItem component rather than the object. Its
        // title is an empty label for the config to fill.
        GameObject menuButton = Asset("JsonMenuButton", false);
        Add<JsonUI.ButtonItem>(menuButton, ("button", menuButton.AddComponent<Button>()), ("title", Tmp(menuButton, "Text", "")));
        GameObject photo = Asset("PhotoButton", false);
        photo.AddComponent<PhotoButton>();
        Button(photo, "TakePhoto", "Photo", null);
        Button(photo, "TakePhotoMulti", "Multi photo", null);
        Tmp(photo, "MediaCountText", "0");
        // The row is its own asset, and UserList clones it under its own transform.
        GameObject users = Asset("UserList", false);
        GameObject row = Asset("UserListItem", false);
        Add<UserListItem>(row, ("userName", Text(row, "Name", "")));
        Add<UserList>(users, ("userListItemPrefab", row), ("parentTransform", users.transform));
        // The array order builds the pilot screen first and the crew screen second. Both share the
        // same menu button, photo and user-list prefabs, and each is stored in the loader field
        // named by the string.
        foreach (string screen in new[] { "screenFlat2dPrefab", "cockpit2dCrewPrefab" })
        {
            CockpitObjectLoader panels = PilotScreen(screen == "screenFlat2dPrefab" ? "PilotScreen" : "CrewScreen");
            Set(panels, "buttonPrefab", menuButton.GetComponent<JsonUI.ButtonItem>());
            Set(panels, "photoButtonPrefab", photo);
            Set(panels, "userListPrefab", users);
            // The loader sits on the Panels child, so its parent is the screen asset itself.
            Set(loader, screen, panels.transform.parent.gameObject);
            VoiceScene.Screen(panels);
        }
        // Each of the three cockpit models is a kept asset with a Seats child holding a left and a
        // right DroneSeat. It is registered under "Cockpits/" plus its name, for example
        // "Cockpits/cockpit0", and the other builders then add their parts to it.
        foreach (string model in new[] { "cockpitForAvatars", "cockpit0", "cockpit1" })
        {
            GameObject cockpit = Asset(model);
            GameObject seats = Child(cockpit, "Seats");
            Add<CockpitData>(cockpit, ("seatObject", seats), ("seatLeft", Child(seats, "SeatLeft").AddComponent<DroneSeat>()),
                ("seatRight", Child(seats, "SeatRight").AddComponent<DroneSeat>()));
            HudScene.Model(cockpit);
            Resources.Register("Cockpits/" + model, cockpit);
            XrScene.Cockpit3D(cockpit);
            MapScene.CockpitModel(cockpit);
            MarkerScene.Map(cockpit);
        }
        // These run only after every prefab exists. RaceScene receives the AR object manager
        // created at the start.
        XrScene.Managers(root);
        VideoScene.Managers(root, loader);
        VoiceScene.Managers(root);
        MapScene.Managers(root);
        MarkerScene.Managers(root);
        RaceScene.Managers(state.arObjectManager);
    }

    // The pilot's screen: the config-driven panels (CockpitObjectLoader) with their buttons off until the config lists them.
    static CockpitObjectLoader PilotScreen(string name)
    {
        GameObject screen = Asset(name);
        GameObject panels = Child(screen, "Panels");
        var loader = panels.AddComponent<CockpitObjectLoader>();
        Set(loader, "root", panels.transform);
        Set(loader, "leftParent", Child(panels, "LeftPanel").transform);
        Set(loader, "rightParent", Child(panels, "RightPanel").transform);
        foreach (string button in new[] { "settingsButton", "takeofflandButton", "cameratiltButton", "camerazoomButton", "fpvcockpitButton", "changecontrolButton" })
        {
            Set(loader, button, Child(panels, char.ToUpper(button[0]) + button.Substring(1), false));
        }
        Add<CockpitARLoader>(panels, ("cameraTilt", Child(panels, "CameraTilt", false)));
        HudScene.Screen(loader, name == "CrewScreen");
        VideoScene.PilotScreen(screen, loader);
        FlightScene.PilotScreen(panels);
        MapScene.PilotScreen(screen);
        SettingsScene.PilotScreen(screen, loader);
        MarkerScene.PilotScreen(screen, loader);
        ScanScene.PilotScreen(screen, loader);
        RaceScene.Screen(loader);

        return loader;
    }

    /// <summary>
    /// The three avatar sprites carry names only, in the order of the avatar prefabs. For each
    /// side, the pilot name text lands in a field built from the side, for example leftPilotName,
    /// and the avatar image starts inactive.
    /// </summary>
    static void Briefing()
    {
        Events();
        GameObject canvas = Root("BriefingCanvas");
        var menu = canvas.AddComponent<MissionMenu>();
        Set(menu, "headerText", Text(canvas, "Header", ""));
        Set(menu, "missionName", Text(canvas, "MissionName", ""));
        Set(menu, "missionDes", Text(canvas, "MissionDescription", ""));
        Set(menu, "map", Child(canvas, "Map"));
        Set(menu, "root", canvas.transform);
        Set(menu, "placeListObject", Prefab("PlaceList"));
        Set(menu, "avatarSprites", new[] { new Sprite { name = "Male 1" }, new Sprite { name = "Male 2" }, new Sprite { name = "Female 1" } });
        foreach (string side in new[] { "left", "right" })
        {
            GameObject seat = Child(canvas, side == "left" ? "LeftPilot" : "RightPilot");
            Set(menu, side + "PilotName", Tmp(seat, "Name", ""));
            Set(menu, side == "left" ? "LeftPilotImage" : "rightPilotImage", Child(seat, "Avatar", false).AddComponent<Image>());
        }
        // The menu keeps the Ready button's object, while the Exit button is only wired to its
        // click.
        menu.readyButton = Button(canvas, "ReadyButton", "Ready", menu.OnReadyClick).gameObject;
        Button(canvas, "ExitButton", "Exit", menu.OnExitClicked);
        MapScene.Briefing(canvas);
        SettingsScene.Briefing(canvas);
        RaceScene.Briefing(canvas);
    }

    /// <summary>
    /// The connection status starts visible, but the message object starts inactive.
    /// ConnectionMessages sits on the canvas and holds both the message object and its text; the
    /// feature builders then add their cockpit parts.
    /// </summary>
    static void Cockpit()
    {
        Events();
        GameObject canvas = Root("CockpitCanvas");
        GameObject status = Child(canvas, "ConnectionStatus");
        Add<SmartfoxConnectionMessage>(status, ("statusImage", status.AddComponent<Image>()), ("statusText", Text(status, "Text", "")));
        GameObject message = Child(canvas, "ConnectionMessage", false);
        Add<ConnectionMessages>(canvas, ("messageObject", message), ("messageText", Tmp(message, "Text", "")));
        XrScene.Cockpit(canvas);
        HudScene.Cockpit();
        VideoScene.Cockpit(canvas);
        FlightScene.Cockpit(canvas);
        VoiceScene.Cockpit(canvas);
        MapScene.Cockpit();
        SettingsScene.Cockpit();
        MarkerScene.Cockpit();
        ScanScene.Cockpit(canvas);
    }

    /// <summary>
    /// The list item prefab passes its Image as a one-element array for "bg", and its SN, Id and
    /// Name texts are assigned directly. ControlRoomManager clones the row under DroneList, and
    /// ControlRoomScene then adds the rest of the canvas.
    /// </summary>
    static void ControlRoom()
    {
        Events();
        GameObject canvas = Root("ControlRoomCanvas");
        GameObject item = Prefab("ControlListItem");
        item.AddComponent<Button>();
        var row = Add<ControlListItem>(item, ("bg", new[] { item.AddComponent<Image>() }));
        row.snText = Tmp(item, "SN", "");
        row.id = Tmp(item, "Id", "");
        row.itemName = Tmp(item, "Name", "");
        Add<ControlRoomManager>(canvas, ("listItemPrefab", row), ("listParent", Child(canvas, "DroneList").transform));
        ControlRoomScene.Build(canvas);
    }
}
