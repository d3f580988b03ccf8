// The first scenes: Loading (logo, terms, server settings; creates the persistent managers), LoadingScene and MenuPC.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class StartScenes
{
    /// <summary>
    /// Pairs each of the three start scene names with the static method that builds its objects,
    /// then hands the same kind of registration to the other scene classes.
    /// </summary>
    public static void Register()
    {
        Scene("Loading", Loading);
        Scene("LoadingScene", LoadingScene);
        Scene("MenuPC", MenuPC);
        RoomScenes.Register();
        WaitingScene.Register();
        XrScene.Register();
        VideoScene.Register();
        SettingsScene.Register();
    }

    // Kept for the whole run; GameStateManager.Awake reads LoadingFade.Instance, so LoadingFade comes first.
    static void Managers()
    {
        // The Managers root is the parent of every persistent manager, so this one
        // DontDestroyOnLoad call keeps all of its children alive across scene loads.
        GameObject root = Root("Managers");
        Object.DontDestroyOnLoad(root);
        Child(root, "LoadingFade").AddComponent<LoadingFade>();
        var state = Child(root, "GameStateManager").AddComponent<GameStateManager>();
        Child(root, "SmartfoxManager").AddComponent<SmartfoxManager>();
        // This is set only after AddComponent has returned, so on an active root
        // GameStateManager.Awake has already run by then and cannot read cockpitLoader.
        state.cockpitLoader = Child(root, "CockpitLoader").AddComponent<CockpitLoader>();
        Child(root, "AvatarManager").AddComponent<AvatarManager>();
        Child(root, "SoundManager").AddComponent<SoundManager>();
        // VoiceScene looks up the children by the names CameraController and MainCamera, so
        // renaming either breaks the AvatarDataSender wiring there.
        GameObject rig = Child(root, "CameraController");
        rig.AddComponent<CameraController>();
        // The MainCamera tag is what lets Camera.main find this camera.
        Child(rig, "MainCamera").AddComponent<Camera>().tag = "MainCamera";
        // These helpers add their own objects under the same root, so those objects persist for
        // the whole run as well.
        RoomScenes.Managers(root);
        FlightScene.Managers(root);
        SettingsScene.Managers(root);
    }

    static void Loading()
    {
        // Builds the managers only while GameStateManager.instace is null, so coming back to
        // Loading does not create a second persistent set.
        if (GameStateManager.instace == null)
        {
            Managers();
        }
        Events();
        var loading = Root("Loading").AddComponent<Loading>();
        GameObject canvas = Root("Canvas");
        GameObject logo = Text(canvas, "Logo", "logo").gameObject;

        // The terms window is the only window created active; the XR selection, server settings
        // and permission windows below start inactive.
        GameObject terms = Child(canvas, "TermsWindow");
        GameObject text = Child(terms, "Text");
        text.AddComponent<TextMeshProUGUI>().text = "Please read and accept the Terms and Conditions and the Privacy Policy.";
        GameObject termsPrefab = Prefab("TermsAndConditions");
        Text(termsPrefab, "Text", "Terms and Conditions");
        GameObject privacyPrefab = Prefab("PrivacyPolicy");
        Text(privacyPrefab, "Text", "Privacy Policy");
        // The policy component sits on the Text object and gets, by field name, the canvas as the
        // parent for the two prefabs it opens; the Terms and Privacy buttons call its open
        // methods.
        var policy = Add<PrivayPolicyTC>(text, ("parent", canvas.transform), ("termsAndConditionsPrefab", termsPrefab), ("privacypolicyPrefab", privacyPrefab));
        Button(terms, "TermsButton", "Terms and Conditions", policy.OpenTermsAndConditions);
        Button(terms, "PrivacyButton", "Privacy Policy", policy.OpenPrivacyPolicy);
        // Agree and Disagree go to the Loading component, not to the policy component.
        Button(terms, "AgreeButton", "Agree and continue", loading.AgreeAndContinue);
        Button(terms, "DisagreeButton", "Disagree and exit", loading.NotAgreeAndExit);

        GameObject xr = Child(canvas, "XRSelectionWindow", false);
        Toggle ar = Toggle(xr, "ARToggle", "AR");
        Toggle vr = Toggle(xr, "VRToggle", "VR");
        Button(xr, "ContinueButton", "Continue", loading.ContinueClicked);

        GameObject popup = Child(canvas, "ServerSettingsPopup", false);
        var settings = Add<ServerSettingsPopup>(popup, ("privateServerToggle", Toggle(popup, "PrivateServerToggle", "Private server")),
            ("serverIpInput", Input(popup, "AddressInput")));
        Button(popup, "SaveButton", "Save", settings.OnSaveClicked);
        Button(popup, "CloseButton", "Close", settings.OnCloseClicked);

        var dialog = Child(canvas, "PermissionDialog", false).AddComponent<AndroidPermissionSettings>();
        // The field names are plain strings, so each one must match a Loading field exactly as
        // spelled, for example "TC_PrivacypolicyWindow".
        foreach (var (field, value) in new (string, object)[] { ("logoObject", logo), ("TC_PrivacypolicyWindow", terms), ("xrselectionWindow", xr),
            ("arToggle", ar), ("vrToggle", vr), ("settingsPopup", popup), ("androidSettingsDialog", dialog) })
        {
            Set(loading, field, value);
        }
    }

    static void LoadingScene()
    {
        // This scene only shows a LoadingScreen with a "Loading..." label and does not call
        // Events.
        GameObject screen = Root("LoadingScreen");
        screen.AddComponent<LoadingScreen>();
        Text(screen, "Text", "Loading...");
    }

    static void MenuPC()
    {
        Events();
        GameObject menuObject = Root("MainMenu");
        var menu = menuObject.AddComponent<MainMenu>();
        GameObject main = Root("MainCanvas");
        // FullScreenToggle gets the main canvas and a second root, FullScreenCanvas, that starts
        // inactive.
        Add<FullScreenToggle>(menuObject, ("mainCanvas", main), ("fullscreenCanvas", Root("FullScreenCanvas", false)));
        Text(main, "VersionLabel", "").gameObject.AddComponent<VersionDisplay>();
        // CreateInstance makes a new settings asset at runtime, so it holds the type's default
        // field values rather than any saved asset's values.
        menu.settings = ScriptableObject.CreateInstance<RalveLixSettings>();
        menu.connectingStatus = Text(main, "ConnectingStatus", "");
        menu.versionCheckObject = Child(main, "VersionCheck");

        // The chained assignment makes the Menu panel both the local parent for the buttons below
        // and the menu's mainmenuObject.
        GameObject panel = menu.mainmenuObject = Child(main, "Menu");
        Button(panel, "EnterCodeButton", "Enter code", menu.EnterCodeClicked);
        menu.JoinCrew = Button(panel, "JoinCrewButton", "Join crew", menu.JoinCrewClicked);
        menu.replayButton = Button(panel, "ReplayButton", "Watch replay", menu.ReplayStartClicked).gameObject;
        menu.SimulatorButton = Button(panel, "SimulatorButton", "Simulator", menu.SimulatorStartClicked).gameObject;
        // The cheat button has an empty label, and its CheatDot child starts hidden.
        GameObject cheat = Button(panel, "CheatButton", "", menu.CheatButtonCliecked).gameObject;
        menu.cheatDot = Child(cheat, "CheatDot", false);
        var selection = Child(panel, "CockpitSelection").AddComponent<CockpitSelection>();
        // GetComponentInChildren<Text> takes the legacy UI Text label inside the button, and the
        // CockpitSelection fields are set by name as spelled, for example "avtarText".
        Set(selection, "buttonText", Button(selection.gameObject, "CockpitButton", "cockpit 1", selection.OnCockpitChangeClick).GetComponentInChildren<Text>());
        Set(selection, "avtarText", Button(selection.gameObject, "AvatarButton", "Avatar: Male 1", selection.OnAvatarChangeClick).GetComponentInChildren<Text>());
        var servers = Child(panel, "ServerSelection").AddComponent<TMP_Dropdown>();
        // ServerSelection is added to the dropdown's own object and receives every value change;
        // no options are added here.
        servers.onValueChanged.AddListener(servers.gameObject.AddComponent<ServerSelection>().OnValueChanged);
        Button(panel, "ExitButton", "Exit", menu.OnExitClicked);

        // The code keyboard is both EnterCodeObject and passcodeKeyboard: EnterCodeClicked shows it, a submit hides it.
        GameObject entry = menu.EnterCodeObject = menu.passcodeKeyboard = Child(main, "CodeEntry", false);
        var input = entry.AddComponent<CodeEntryInputManager>();
        // Each input field is shared by two owners: the menu and the input manager hold the same
        // reference.
        menu.passcodeInput = input.passCodeInput = Input(entry, "PasscodeInput", input.OnPasscodeClicked);
        menu.passwordInput = input.passwordInput = Input(entry, "PasswordInput", input.OnPasswordClicked);
        GameObject keys = input.alphabetObject = Child(entry, "Keys");
        // This makes 36 keys, 26 letters and 10 digits, each named by its character and given a
        // Button, a TextMeshPro label child with no text set, and a KeyValue.
        foreach (char c in "abcdefghijklmnopqrstuvwxyz0123456789")
        {
            GameObject key = Child(keys, c.ToString());
            key.AddComponent<Button>();
            Child(key, "Text").AddComponent<TextMeshProUGUI>();
            key.AddComponent<KeyValue>();
        }
        input.capsLockImage = Button(keys, "CapsLock", "caps", input.OnCapslockPressed).GetComponent<Image>();
        Button(keys, "Backspace", "back", input.OnBackSpacePressed);
        // Next lives on the entry object rather than on Keys and submits through the menu, not
        // through the input manager.
        input.nextButton = Button(entry, "NextButton", "Next", menu.OnSubmitClicked).gameObject;
        Button(entry, "BackButton", "Back", menu.EnableMainmenu);

        // The loading, simulator and welcome panels all start inactive under MainCanvas.
        menu.loadingObject = Child(main, "Loading", false);
        menu.loadingText = Text(menu.loadingObject, "Text", "Loading...");
        menu.loadingMenuObject = Child(main, "LoadingMenu", false);
        Button(menu.loadingMenuObject, "BackButton", "Back", menu.LoadingMenuBackClicked);
        menu.simulatorMenuObject = Child(main, "SimulatorMenu", false);
        Button(menu.simulatorMenuObject, "BackButton", "Back", menu.EnableMainmenu);
        menu.crewWelocme = Child(main, "CrewWelcome", false);
        // The Join buttons on both crew welcome panels call the same JoinCrewClicked as the main
        // menu's Join crew button.
        Button(menu.crewWelocme, "JoinButton", "Join", menu.JoinCrewClicked);
        menu.crewWelocme2D = Child(main, "CrewWelcome2D", false);
        Button(menu.crewWelocme2D, "JoinButton", "Join", menu.JoinCrewClicked);
        menu.basicWelocme = Child(main, "BasicWelcome", false);
        Button(menu.basicWelocme, "NextButton", "Next", menu.OnBasicNextClicked);
        // SettingsScene adds its part last, after every menu field above has been set.
        SettingsScene.Menu(menu);
    }
}
