// Voice and audience: the voice chat set-up (Dissonance over SmartFox) and the local avatar sender on the persistent managers,
// the Twitch chat clients, the avatars' pointer lines; in the cockpit the mic icon and voice meters, the comment lists, the
// crew panel (seat counters, crew voice, hand-raise rows), the Sendbird chat panel and the audio test panel; the crew seat
// switch on the screens: the crew screen swaps its crew and pilot cockpits, the pilot screen keeps one shared cockpit.
using Dissonance;
using Dissonance.Audio.Playback;
using Dissonance.Integrations.Smartfox;
using TMPro;
using TwitchChat;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class VoiceScene
{
    /// <summary>
    /// Static, so it keeps the first panels passed to Screen for the rest of the run, and every
    /// later screen copies those.
    /// </summary>
    static CockpitObjectLoader pilotPanels;

    /// <summary>
    /// Reads SmartfoxManager, AvatarManager, GameStateManager and the CameraController child from
    /// root, so all of them must already be under root when this runs.
    /// </summary>
    public static void Managers(GameObject root)
    {
        // The assets root is inactive, so the playback template's components do not run Awake or
        // Update themselves; the template only serves as the PlaybackPrefab that DissonanceComms
        // is given.
        GameObject assets = Root("VoiceAssets", false);
        Object.DontDestroyOnLoad(assets);
        GameObject playback = Child(assets, "VoicePlayback");
        playback.AddComponent<VoicePlayback>();
        playback.AddComponent<SmartfoxPlayerPosition>();
        // DissonanceSetup is a separate, active root that is kept across loads; the network
        // component is added to the same object as DissonanceComms.
        GameObject setup = Root("DissonanceSetup");
        Object.DontDestroyOnLoad(setup);
        setup.AddComponent<DissonanceComms>().PlaybackPrefab = playback;
        // SmartfoxManager reaches the voice network through its voipNetwork field, set here by
        // name.
        Set(root.GetComponentInChildren<SmartfoxManager>(), "voipNetwork", setup.AddComponent<SmartfoxDissonanceNetwork>());
        setup.AddComponent<RecordingVideoControl>();

        GameObject rig = root.transform.Find("CameraController").gameObject;
        // The head that AvatarDataSender sends is the MainCamera object under the camera rig.
        Add<AvatarDataSender>(rig, ("localPlayerHead", rig.transform.Find("MainCamera").gameObject));
        AvatarManager avatars = root.GetComponentInChildren<AvatarManager>();
        // All three remote avatar prefab fields must already be set, because each one gets a
        // PointerLine child with a LineRenderer and has its line field pointed at the
        // RemoteAvatarLine.
        foreach (CustomAvatar avatar in new[] { avatars.remoteCustomAvatarPrefab, avatars.remoteCustomAvatarPrefab2, avatars.remoteCustomAvatarPrefab3 })
        {
            GameObject line = Child(avatar.gameObject, "PointerLine");
            line.AddComponent<LineRenderer>();
            avatar.line = line.AddComponent<RemoteAvatarLine>();
        }

        var state = root.GetComponentInChildren<GameStateManager>();
        // twitchTrans2d must already exist; the 2D chat client sits on an inactive TwitchChat
        // child under it.
        Set(state, "twitchChatClient2d", Child(state.twitchTrans2d.gameObject, "TwitchChat", false).AddComponent<TwitchChatManager>());
        // twitchTrans is set before the next line uses it; the 3D panel is created under
        // GameStateManager's own object.
        state.twitchTrans = Child(state.gameObject, "TwitchPanel3d").transform;
        Set(state, "twitchChatClient", Child(state.twitchTrans.gameObject, "TwitchChat", false).AddComponent<TwitchChatManager>());
    }

    // The pilot screen (built first) keeps one cockpit; the crew screen gets a copy of its panels as the pilot cockpit, awake but
    // empty until the seat switch loads it (after the crew panels, which CockpitLoader loads as the first loader found).
    public static void Screen(CockpitObjectLoader panels)
    {
        GameObject screen = panels.transform.parent.gameObject;
        // On the first call the screen gets the 3D controller and nothing is copied.
        if (pilotPanels == null)
        {
            pilotPanels = panels;
            screen.AddComponent<CrewCockpitController3D>();
            return;
        }
        // The copy becomes a child of the current screen and is named PilotCockpit; the controller
        // gets these panels as the crew cockpit and the copy as the pilot cockpit.
        GameObject pilot = Object.Instantiate(pilotPanels.gameObject, screen.transform);
        pilot.name = "PilotCockpit";
        var crew = screen.AddComponent<CrewCockpitController>();
        crew.CrewCokpit = panels.gameObject;
        crew.pilotCockpit = pilot;
    }

    public static void Cockpit(GameObject canvas)
    {
        GameObject voice = Child(canvas, "VoicePanel");
        GameObject mic = Child(voice, "MicIcon");
        Add<UIMic>(mic, ("micImage", mic.AddComponent<Image>()));
        // Two meters are made: LeftVoice with isLeft true and RightVoice with isLeft false.
        foreach (bool left in new[] { true, false })
        {
            GameObject meter = Child(voice, left ? "LeftVoice" : "RightVoice");
            meter.AddComponent<Image>();
            Add<VoiceUIAnim>(meter, ("isLeft", left));
        }

        GameObject comments = Child(canvas, "Comments");
        var manager = comments.AddComponent<LiveCommentsManager>();
        manager.leftSeat = Comments(comments, "LeftSeat");
        manager.rightSeat = Comments(comments, "RightSeat");

        GameObject crew = Child(canvas, "CrewPanel");
        GameObject counts = Child(crew, "SeatCounts");
        // The four counters are empty TextMeshPro texts that HandRaiseCounts gets by field name.
        Add<HandRaiseCounts>(counts, ("crewCountText", Tmp(counts, "Crew")), ("observerCountText", Tmp(counts, "Observers")),
            ("activeVoiceCountText", Tmp(counts, "Unmuted")), ("handRaiseCountText", Tmp(counts, "Hands")));
        Button(crew, "CrewVoiceButton", "Crew voice", null).gameObject.AddComponent<CrewVoiceButton>();
        GameObject row = Prefab("HandRaiseItem");
        var item = Add<HandRaiseItem>(row, ("pilotTypeIcon", Child(row, "Type").AddComponent<Image>()), ("handIcon", Child(row, "Hand").AddComponent<Image>()));
        item.SerialNumberText = Tmp(row, "Number");
        item.nameText = Tmp(row, "Name");
        item.micButton = Button(row, "Mic", "Mic", null);
        // The voice icon is the Image on the mic button's own object.
        Set(item, "voiceIcon", item.micButton.GetComponent<Image>());
        GameObject list = Child(crew, "HandRaiseList");
        // listParent is the list's own transform, so the rows are created under HandRaiseList.
        Add<HandRaiseController>(list, ("itemPrefab", item), ("listParent", list.transform));

        GameObject chat = Child(canvas, "ChatPanel");
        GameObject channel = Child(chat, "Channel");
        GameObject messages = Child(channel, "Messages");
        Add<GroupMessageListScrollView>(messages, ("messagesText", Text(messages, "Text", "")));
        TMP_InputField input = Input(channel, "MessageInput");
        Button send = Button(channel, "SendButton", "Send", null);
        // The send button starts disabled and is handed to GroupChannelControl with the input
        // field and the message view.
        send.interactable = false;
        var control = Add<GroupChannelControl>(channel, ("_messageListScrollView", messages.GetComponent<GroupMessageListScrollView>()),
            ("_messageInputField", input), ("_sendMessageButton", send));
        Add<ChatManager>(chat, ("loading", Child(chat, "Loading", false)), ("channelControl", control));

        GameObject test = Child(canvas, "AudioTestPanel");
        var clip = Child(test, "TestClip").AddComponent<AudioSource>();
        clip.clip = new AudioClip { name = "audio test" };
        var sound = Add<SoundTest>(test, ("audioTestButton", Button(test, "TestButton", "Test", null)), ("audioSource", clip));
        sound.audioMic = Child(test, "MicLevel").AddComponent<Slider>();
        sound.audioPan = Child(test, "Pan").AddComponent<Slider>();
        // A new Slider ranges from 0 to 1, so this minimum gives the pan slider a range of -1 to
        // 1.
        sound.audioPan.minValue = -1;
    }

    // A seat's comment list and its reaction icons (off until a reaction counts them).
    static LiveComments Comments(GameObject parent, string name)
    {
        // The seat has two sets of six reaction objects with the same names, one under Reactions
        // for LiveComments and one under Emojis for ScreenAnimation, and all twelve start
        // inactive.
        GameObject seat = Child(parent, name);
        var comments = seat.AddComponent<LiveComments>();
        comments.chatText = Text(seat, "Chat", "");
        GameObject icons = Child(seat, "Reactions");
        comments.angryObject = Child(icons, "Angry", false);
        comments.hahaObject = Child(icons, "Haha", false);
        comments.likeObject = Child(icons, "Like", false);
        comments.loveObject = Child(icons, "Love", false);
        comments.sadObject = Child(icons, "Sad", false);
        comments.wowObject = Child(icons, "Wow", false);
        GameObject emojis = Child(seat, "Emojis");
        var animation = comments.reactionAnimation = emojis.AddComponent<ScreenAnimation>();
        animation.angry = Child(emojis, "Angry", false);
        animation.like = Child(emojis, "Like", false);
        animation.love = Child(emojis, "Love", false);
        animation.haha = Child(emojis, "Haha", false);
        animation.wow = Child(emojis, "Wow", false);
        animation.sad = Child(emojis, "Sad", false);
        return comments;
    }

    /// <summary>
    /// This two-argument overload always starts the text empty.
    /// </summary>
    static TMP_Text Tmp(GameObject parent, string name)
    {
        var t = Child(parent, name).AddComponent<TextMeshProUGUI>();
        t.text = "";
        return t;
    }
}
