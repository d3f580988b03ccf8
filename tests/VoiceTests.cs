// The voice and audience jobs (D1/J12, J22, J25; C/J27, J28, J30, J37-J41; D2/J18-J23, J26; E1/J21), run through three players in
// one tour session against the server stand-in: 1111 the pilot, 2222 the copilot and 3333 a crew observer (pilot_observer).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

// One run for all the jobs: the fixture plays the session and keeps what each step showed; each test asserts on its part.
public sealed class CrewRoom : IDisposable
{
    internal readonly ServerRun Server = new ServerRun();
    internal readonly LivePlayer Pilot, Copilot, Crew;
    public readonly Dictionary<string, string> Seen = new Dictionary<string, string>();
    public readonly string[] Ids = new string[4];
    int marks;

    public CrewRoom()
    {
        Server.Edit("sessions.json", "\"key3333\", \"started\": 0", "\"key3333\", \"started\": 1");
        Server.Edit("sessions.json", "\"observer\", \"seat_role\": \"BACK\", \"pilotInfo\": { \"pilotId\": 13", "\"pilot_observer\", \"seat_role\": \"BACK\", \"pilotInfo\": { \"pilotId\": 13");
        Server.Edit("sessions.json", "\"sendbird_user_id\": \"\", \"sendbird_channel\": \"\"", "\"sendbird_user_id\": \"pilot\", \"sendbird_channel\": \"crew-chat\"");
        Server.Edit("sessions.json", "\"channel_name\": \"\"", "\"channel_name\": \"dronetv\"");
        Server.Edit("sessions.json", "\"Mode\": \"Enterprise\"", "\"Mode\": \"Tour\"");
        Pilot = new LivePlayer(Room.Player(Server, 1), Room.SignIn("1111", "pilot"));
        Copilot = new LivePlayer(Room.Player(Server), Room.SignIn("2222", "copilot"));
        Crew = new LivePlayer(Room.Player(Server), Room.SignIn("3333", "observer"));
        foreach (LivePlayer p in new[] { Pilot, Copilot, Crew })
        {
            p.WaitFor("[scene] mission");
        }
        for (int i = 1; i <= 3; i++)
        {
            Ids[i] = Regex.Match(Server.Output, $"<< (\\d+) Login .*\"passcode\":\"{i}{i}{i}{i}\"").Groups[1].Value;
        }
        Pilot.Type("click BriefingCanvas/ReadyButton");
        foreach (LivePlayer p in new[] { Pilot, Copilot, Crew })
        {
            p.WaitFor("enable avatars", p.WaitFor("[scene] cockpit"));
        }

        // The Sendbird chat panel: empty field, text, send.
        Seen["chat"] = Pilot.Do("show CockpitCanvas/ChatPanel");
        Pilot.Type("type CockpitCanvas/ChatPanel/Channel/MessageInput hello crew");
        Seen["typed"] = Pilot.Do("show CockpitCanvas/ChatPanel");
        Pilot.Type("click CockpitCanvas/ChatPanel/Channel/SendButton");
        Seen["sent"] = Pilot.Do("show CockpitCanvas/ChatPanel");

        // The audience, the seat counters and the hand-raise list from the console.
        foreach (string line in new[] { "ext 1 CMT {\"from\":\"Ann\",\"message\":\"hi\"}", "pub 1 CMT {\"from\":\"Bob\",\"message\":\"yo\"}",
            "ext 1 RET {\"reactions_like\":2,\"reactions_wow\":1,\"reactions_sad\":0}", "ext 1 AUDFB {\"q\":1}", "ext 1 tourcocktimer {\"s\":5}",
            "pub 1 mixer_chat {\"m\":\"x\"}", "pub 1 help {\"active\":1}", "pub 1 sound {\"level\":3}", "pub 1 chatchannel {\"twitchchannelname\":\"other\"}",
            "pub 1 cockpitSeatsCount {\"crewCnt\":3,\"privateCrewCnt\":2,\"observerCnt\":7,\"unmutedCnt\":1,\"handRaiseCnt\":2}",
            "pub 1 cockpitSeatsList {\"seats\":[{\"code\":\"3333\",\"name\":\"Crew One\",\"pilotType\":\"pilot_observer\",\"hand\":true,\"mic\":false}," +
            "{\"code\":\"4444\",\"name\":\"Eve\",\"pilotType\":\"observer\",\"hand\":false,\"mic\":true}]}", "pub 1 audienceStart" })
        {
            Server.Type(line);
        }
        Sync();
        Seen["comments"] = Copilot.Do("show CockpitCanvas/Comments");
        Seen["crew"] = Copilot.Do("show CockpitCanvas/CrewPanel");
        Seen["hand"] = Pilot.Do("call CockpitCanvas/CrewPanel/HandRaiseList/HandRaiseItem(Clone)/Hand Image.get_sprite");
        Seen["type"] = Pilot.Do("call CockpitCanvas/CrewPanel/HandRaiseList/HandRaiseItem(Clone)/Type Image.get_sprite");
        Pilot.Type("click CockpitCanvas/CrewPanel/HandRaiseList/HandRaiseItem(Clone)/Mic");
        Seen["twitch2d"] = Pilot.Do("show Managers/GameStateManager");
        Seen["twitch3d"] = Crew.Do("show Managers/GameStateManager");

        // Voice: the pilot, then the copilot; meters and the audio test panel while the pilot speaks; the pose over UDP meanwhile.
        Server.Edit("sfs.json", "\"quiet\": [ \"$Udp.av\", ", "\"quiet\": [ ");
        Pilot.Type("mic on 0.0625");
        Copilot.WaitFor("[voice] " + Ids[1] + " speaks");
        Crew.WaitFor("[voice] " + Ids[1] + " speaks");
        Seen["local meter"] = Pilot.Do("wait 0.5") + Pilot.Do("call CockpitCanvas/VoicePanel/LeftVoice Image.get_color");
        Seen["remote meter"] = Copilot.Do("wait 0.5") + Copilot.Do("call CockpitCanvas/VoicePanel/LeftVoice Image.get_color");
        Seen["mic meter"] = Pilot.Do("call CockpitCanvas/AudioTestPanel/MicLevel Slider.get_value");
        Server.WaitFor("\"c\":\"$Udp.av\"");
        Server.Edit("sfs.json", "\"quiet\": [ ", "\"quiet\": [ \"$Udp.av\", ");
        Seen["avatars"] = Copilot.Do("show Managers/AvatarManager");
        Seen["line"] = Copilot.Do("call Managers/AvatarManager/avatarRoot/AvatarMale2(Clone)/PointerLine LineRenderer.GetPosition 1");
        Pilot.Type("mic off");
        Copilot.WaitFor("[voice] " + Ids[1] + " stops");
        Copilot.Type("mic on 0.02");
        Crew.WaitFor("[voice] " + Ids[2] + " speaks");
        Copilot.Type("mic off");
        Crew.WaitFor("[voice] " + Ids[2] + " stops");
        // Typed together: the button is away for only half a second.
        Seen["test"] = Xr.Do(Pilot, "click CockpitCanvas/AudioTestPanel/TestButton", "show CockpitCanvas/AudioTestPanel");
        Seen["test pan"] = Pilot.Do("call CockpitCanvas/AudioTestPanel/TestClip AudioSource.get_panStereo");
        Seen["music pan"] = Pilot.Do("call Managers/SoundManager/bgmusicSource AudioSource.get_panStereo") + Pilot.Do("wait 0.5") +
            Pilot.Do("call Managers/SoundManager/bgmusicSource AudioSource.get_panStereo");
        Seen["test back"] = Pilot.Do("show CockpitCanvas/AudioTestPanel");

        // Push-to-talk for the crew: nothing while the key is up; with it, until crew voice is forbidden. Each speech ends for the
        // listeners whether it ends before the key comes up, after it, or after the leave to speak is withdrawn.
        Mark("before");
        Crew.Type("mic on 0.03");
        Crew.Do("wait 1");
        Mark("mic up");
        Crew.Type("hold leftcontrol");
        string speaks = "[voice] " + Ids[3] + " speaks", stops = "[voice] " + Ids[3] + " stops";
        int heard = Pilot.WaitFor(speaks);
        Seen["mic held"] = Crew.Do("call CockpitCanvas/VoicePanel/MicIcon Image.get_sprite");
        Crew.Type("mic off");
        heard = Pilot.WaitFor(stops, heard);
        Crew.Type("release leftcontrol");
        Seen["mic released"] = Crew.Do("call CockpitCanvas/VoicePanel/MicIcon Image.get_sprite");
        Crew.Type("hold leftcontrol", "mic on 0.03");
        heard = Pilot.WaitFor(speaks, heard);
        Crew.Type("release leftcontrol", "wait 0.5", "mic off");
        heard = Pilot.WaitFor(stops, heard);
        Mark("ptt");
        Crew.Type("hold leftcontrol", "mic on 0.03");
        heard = Pilot.WaitFor(speaks, heard);
        Pilot.Type("click CockpitCanvas/CrewPanel/CrewVoiceButton", "click CockpitCanvas/CrewPanel/CrewVoiceButton");
        Crew.WaitFor("\"enabled\":false");
        Crew.Type("wait 0.5", "mic off", "release leftcontrol");
        Pilot.WaitFor(stops, heard);
        Seen["mic forbidden"] = Crew.Do("call CockpitCanvas/VoicePanel/MicIcon Image.get_enabled");
        Mark("forbidding");
        Crew.Type("hold leftcontrol", "mic on 0.03", "wait 1", "mic off", "release leftcontrol");
        Crew.Do("wait 0.5");
        Mark("ptt end");

        // The pilot's own voice into a recording.
        Pilot.Type("call DissonanceSetup RecordingVideoControl.OnRecordClicked", "mic on 0.1", "wait 0.5", "mic off", "wait 0.5");
        Pilot.Type("call DissonanceSetup RecordingVideoControl.OnRecordClicked");
        Pilot.WaitFor("[voice] " + Ids[1] + " leaves");

        // The crew observer is given the left seat and sent back; the copilot's debug keys do the same in the shared cockpit.
        Seen["camera"] = Crew.Do("call Managers/CameraController Transform.get_position");
        int seated = Pilot.Output.Length;
        Server.Type("rv 1 left_seat_pilot_type pilot");
        Server.Type("pub 1 cockpitSeatUpdate {\"availableSeat\":\"LEFT\",\"sId\":" + Ids[3] + "}");
        Server.WaitFor("\"m\":\"crewseatupdate\",\"p\":{\"seat\":\"LEFT\"");
        Seen["seated"] = Crew.Do("show CrewScreen(Clone)") + Crew.Do("call CockpitCanvas/VoicePanel/MicIcon Image.get_sprite") +
            Crew.Do("call Managers/CameraController Transform.get_position") + Crew.Do("show Managers/AvatarManager");
        Pilot.WaitFor("remote id " + Ids[3] + " ", seated);
        Seen["crew avatar"] = Pilot.Do("wait 1") + Pilot.Do("show Managers/AvatarManager");
        Server.Type("pub 1 cockpitSeatUpdate {\"availableSeat\":\"0\",\"sId\":" + Ids[3] + "}");
        Server.WaitFor("\"m\":\"crewseatupdate\",\"p\":{\"seat\":\"0\"");
        Seen["back"] = Crew.Do("show CrewScreen(Clone)") + Crew.Do("call CockpitCanvas/VoicePanel/MicIcon Image.get_sprite");
        Seen["avatar gone"] = Pilot.Do("wait 0.5") + Pilot.Do("show Managers/AvatarManager");
        Copilot.Type("key c");
        Server.WaitFor("\"seat\":\"RIGHT\",\"sId\":" + Ids[2]);
        Copilot.Type("key v");
        Server.WaitFor("\"seat\":\"0\",\"sId\":" + Ids[2]);

        // Back in the cockpit after a landing, the chat reads the earlier message back; the session end leaves the Twitch channel.
        int landed = Pilot.Output.Length;
        Server.Type("pub 1 dronelanded");
        Pilot.WaitFor("[scene] mission2d", landed);
        Pilot.Type("click BriefingCanvas/ReadyButton");
        Pilot.WaitFor("query completed 1", landed);
        Server.Type("pub 1 sessionend");
        Pilot.WaitFor("[scene] MenuPC", landed);
    }

    // The server's log since the last mark, kept by name.
    void Mark(string name)
    {
        Seen[name] = Server.Output.Substring(marks);
        marks = Server.Output.Length;
    }

    // Messages reach each player in order; a logged one after them shows that they all arrived.
    void Sync()
    {
        Server.Type("ext 1 daUID {\"droneAppUserId\":77}");
        foreach (LivePlayer p in new[] { Pilot, Copilot, Crew })
        {
            p.WaitFor(" daUID 77");
        }
    }

    public void Dispose()
    {
        foreach (IDisposable d in new IDisposable[] { Pilot, Copilot, Crew, Server })
        {
            d.Dispose();
        }
    }
}

public class VoiceAudienceTests : IClassFixture<CrewRoom>
{
    readonly CrewRoom room;

    public VoiceAudienceTests(CrewRoom room) => this.room = room;

    string Id(int seat) => room.Ids[seat];

    // D1/J12: voice packets out while speaking; each listener joins the speaker at the seat's position, and two speakers in turn each
    // start and stop for themselves; the own voice is replayed while recording.
    [Fact]
    public void VoiceGoesOutAndEachSpeakerStartsAndStopsAtTheirSeat()
    {
        Assert.Matches($"<< {Id(1)} PublicMessage {{\"m\":\"au\",\"p\":{{\"da\":\"[^\"]+\",\"co\":\\d+,\"uId\":{Id(1)},\"ut\":1,\"c\":1}}", room.Server.Output);
        foreach (LivePlayer listener in new[] { room.Copilot, room.Crew })
        {
            Assert.Matches($"\\[voice\\] {Id(1)} joins at \\(-1\\.00, 0\\.00, 0\\.00\\)\\s+\\[voice\\] {Id(1)} speaks\\s+(?:.*\\n)*?\\[voice\\] {Id(1)} stops: played \\d+ frames at level 0\\.063 at \\(-1\\.00, 0\\.00, 0\\.00\\)", listener.Output);
        }
        Assert.Matches($"\\[voice\\] {Id(2)} joins at \\(1\\.00, 0\\.00, 0\\.00\\)\\s+\\[voice\\] {Id(2)} speaks\\s+(?:.*\\n)*?\\[voice\\] {Id(2)} stops: played \\d+ frames at level 0\\.02", room.Crew.Output);
        Assert.Equal(Regex.Matches(room.Crew.Output, "\\[voice\\] \\d+ speaks").Count, Regex.Matches(room.Crew.Output, "\\[voice\\] \\d+ stops").Count);
        Assert.Matches($"recording video True\\s+(?:.*\\n)*?\\[voice\\] {Id(1)} joins(?:.*\\n)*?\\[voice\\] {Id(1)} stops: played \\d+ frames at level 0\\.1(?:.*\\n)*?\\[voice\\] {Id(1)} leaves", room.Pilot.Output);
    }

    // C/J27: with push-to-talk, nothing goes out while Left Ctrl is up; holding it sends pushtotalk, turns the mic icon on and lets
    // the voice out; each of the three speeches starts and stops once for each listener, however it ends; an observer whose crew
    // voice is forbidden sends nothing, key or not.
    [Fact]
    public void PushToTalkOpensTheMicWhileHeldAndOnlyWithCrewVoice()
    {
        foreach (LivePlayer listener in new[] { room.Pilot, room.Copilot })
        {
            Assert.Equal(3, Regex.Matches(listener.Output, $"\\[voice\\] {Id(3)} speaks").Count);
            Assert.Equal(3, Regex.Matches(listener.Output, $"\\[voice\\] {Id(3)} stops").Count);
        }
        Assert.DoesNotContain($"<< {Id(3)} PublicMessage {{\"m\":\"au\"", room.Seen["mic up"]);
        Assert.Contains($"<< {Id(3)} PublicMessage {{\"m\":\"pushtotalk\"", room.Seen["ptt"]);
        Assert.Contains($"<< {Id(3)} PublicMessage {{\"m\":\"au\"", room.Seen["ptt"]);
        Assert.Contains("micOnSprite", room.Seen["mic held"]);
        Assert.Contains("micOffSprite", room.Seen["mic released"]);
        Assert.Contains($"<< {Id(3)} PublicMessage {{\"m\":\"pushtotalk\"", room.Seen["ptt end"]);
        Assert.DoesNotContain($"<< {Id(3)} PublicMessage {{\"m\":\"au\"", room.Seen["ptt end"]);
    }

    // C/J30, D2/J22: the meters follow the local level (the main pilot's left one) and the other pilot's level from the avatar packets.
    [Fact]
    public void VoiceMetersFollowTheLocalAndRemoteLevels()
    {
        Assert.Contains("RGBA(1.000, 1.000, 1.000, 1.250)", room.Seen["local meter"]);
        Assert.Contains("RGBA(1.000, 1.000, 1.000, 1.250)", room.Seen["remote meter"]);
    }

    // C/J37, C/J38, D1/J25: the pose goes out as $Udp.av over UDP, the server relays it, and the other seat's avatar shows.
    [Fact]
    public void AvatarPoseGoesOverUdpAndShowsTheOtherSeatsAvatar()
    {
        Assert.Matches($"<< {Id(1)} Extension {{\"c\":\"\\$Udp.av\",\"p\":{{\"da\":\"[^\"]+\"}},\"udp\":true}}", room.Server.Output);
        Assert.Matches("avatarRoot\\s+AvatarMale2\\(Clone\\)\\s+Head\\s+RightHand\\s+LeftHand\\s+PointerLine", room.Seen["avatars"]);
    }

    // C/J39, C/J40: a crew seat adds the crew member's avatar for the others, seat "0" removes it; the seated member gets a local avatar.
    [Fact]
    public void CrewSeatAddsAndRemovesTheCrewAvatar()
    {
        Assert.Contains("AvatarMale1(Clone)", room.Seen["crew avatar"]);
        Assert.DoesNotContain("AvatarMale1(Clone)", room.Seen["avatar gone"]);
        Assert.Contains("AddLocalCustomAvatar0", room.Crew.Output);
        Assert.Contains("AvatarMale1(Clone)", room.Seen["seated"]);
    }

    // C/J41: the pointer line's end glides from its start (0, 0, 1) towards the line end that the packets carry (0, 0, 0).
    [Fact]
    public void RemotePointerLineGlidesToThePacketsEnd()
    {
        Assert.InRange(double.Parse(Regex.Match(room.Seen["line"], "ok \\(0\\.00, 0\\.00, ([\\d.]+)\\)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), 0, 0.5);
    }

    // D2/J18: extension and public comments go on top of both seats' lists; RET shows the reactions counted at least once.
    [Fact]
    public void CommentsAndReactionsShowOnBothSeats()
    {
        Assert.Equal(2, Regex.Matches(room.Seen["comments"], "Chat \"<b>Bob:</b> yo\\\\n<b>Ann:</b> hi\\\\n\"\\s+Reactions\\s+Like\\s+Wow\\s+Emojis\\s+Like\\s+Wow\\s").Count);
    }

    // D1/J22: the audience traffic reaches its listeners.
    [Fact]
    public void AudienceTrafficReachesItsListeners()
    {
        foreach (LivePlayer p in new[] { room.Pilot, room.Crew })
        {
            Assert.Matches("AUDFB facebook\\s+tourcocktimer\\s+(?:.*\\n)*?Twitch chat: joined other(?:.*\\n)*?audienceStart", p.Output);
        }
    }

    // C/J28: the session's channel is joined at sign-in, chatchannel moves to another, the session end leaves it; 2D and 3D clients.
    [Fact]
    public void TwitchChannelJoinedMovedAndLeft()
    {
        Assert.Matches("joined dronetv(?:.*\\n)*?Twitch chat: left dronetv\\s+Twitch chat: joined other(?:.*\\n)*?Twitch chat: left other", room.Pilot.Output);
        Assert.Matches("TwitchPanel2d\\s+TwitchChat\\s+TwitchPanel3d\\s", room.Seen["twitch2d"]);
        Assert.Matches("TwitchPanel2d\\s+TwitchPanel3d\\s+TwitchChat\\s", room.Seen["twitch3d"]);
    }

    // D2/J23: the appointment's channel opens; Send only with text; the sent message is listed and read back on the next opening.
    [Fact]
    public void SendbirdChatSendsListsAndReadsBack()
    {
        Assert.Matches("Messages\\s+Text \"\"\\s+MessageInput \\[input \"\"\\]\\s+SendButton \\[button \"Send\", disabled\\]", room.Seen["chat"]);
        Assert.Contains("SendButton [button \"Send\"]", room.Seen["typed"]);
        Assert.Matches("Text \"pilot: hello crew\\\\n\"\\s+MessageInput \\[input \"\"\\]\\s+SendButton \\[button \"Send\", disabled\\]", room.Seen["sent"]);
        Assert.Matches("query completed 0(?:.*\\n)*?query completed 1", room.Pilot.Output);
    }

    // D2/J19: the seat counters, private crew added to the crew.
    [Fact]
    public void SeatCountersFromTheServer()
    {
        Assert.Matches("Crew \"5\"\\s+Observers \"7\"\\s+Unmuted \"1\"\\s+Hands \"2\"", room.Seen["crew"]);
    }

    // D2/J20: one hand-raise row a seat with its type icon, hand and mic; a row's mic allows that user's voice in that user's client.
    [Fact]
    public void HandRaiseRowsShowTypeHandAndMic()
    {
        Assert.Matches("Number \"1\"\\s+Name \"Crew One\"\\s+Mic \\[button \"Mic\"\\]\\s+HandRaiseItem\\(Clone\\)\\s+Type\\s+Hand\\s+Number \"2\"\\s+Name \"Eve\"", room.Seen["crew"]);
        Assert.Contains("handOn", room.Seen["hand"]);
        Assert.Contains("typeCrew", room.Seen["type"]);
        Assert.Contains($"<< {Id(1)} PublicMessage {{\"m\":\"CrewVoice\",\"p\":{{\"code\":\"3333\",\"enabled\":true}}", room.Server.Output);
        Assert.Contains("voice {\"code\":\"3333\",\"enabled\":true}", room.Crew.Output);
    }

    // D2/J21: in tour mode the pilot's button allows and forbids crew voice for all; the observer's mic icon follows.
    [Fact]
    public void CrewVoiceAllowedThenForbidden()
    {
        Assert.Matches($"<< {Id(1)} PublicMessage {{\"m\":\"CrewVoice\",\"p\":{{\"code\":\"\",\"enabled\":true}}}}[\\s\\S]*?<< {Id(1)} PublicMessage {{\"m\":\"CrewVoice\",\"p\":{{\"code\":\"\",\"enabled\":false}}", room.Server.Output);
        Assert.Contains("ok False", room.Seen["mic forbidden"]);
    }

    // E1/J21: the given left seat swaps in the loaded pilot cockpit, moves the camera, opens the mic and is announced; "0" returns to
    // the crew cockpit with the mic off; the shared cockpit's C and V keys do the same for the right seat.
    [Fact]
    public void CrewSeatSwitchTakesTheSeatAndReturns()
    {
        Assert.Matches("\\n  PilotCockpit\\s+LeftPanel\\s+compassPrefab", room.Seen["seated"]);
        Assert.DoesNotMatch("\\n  Panels", room.Seen["seated"]);
        Assert.Contains("micOnSprite", room.Seen["seated"]);
        Assert.DoesNotContain(room.Seen["camera"].Split("ok ")[1].Split('\n')[0], room.Seen["seated"]);
        Assert.Contains($"<< {Id(3)} PublicMessage {{\"m\":\"crewseatupdate\",\"p\":{{\"seat\":\"LEFT\",\"sId\":{Id(3)},\"name\":\"Observer\"}}", room.Server.Output);
        Assert.Matches("\\n  Panels\\s+LeftPanel", room.Seen["back"]);
        Assert.Contains("micOffSprite", room.Seen["back"]);
        Assert.Contains($"<< {Id(2)} PublicMessage {{\"m\":\"crewseatupdate\",\"p\":{{\"seat\":\"RIGHT\",\"sId\":{Id(2)},", room.Server.Output);
        Assert.Contains($"<< {Id(2)} PublicMessage {{\"m\":\"crewseatupdate\",\"p\":{{\"seat\":\"0\",\"sId\":{Id(2)},", room.Server.Output);
    }

    // D2/J26: the test clip plays at the current pan with its button away for 0.5 s; the music pans; the mic meter is the local level^¼.
    [Fact]
    public void AudioTestPanelPansAndMetersTheMic()
    {
        Assert.Matches("AudioTestPanel\\s+TestClip\\s+MicLevel", room.Seen["test"]);
        Assert.Matches("AudioTestPanel\\s+TestClip\\s+TestButton", room.Seen["test back"]);
        Assert.DoesNotContain("ok 0\n", room.Seen["test pan"]);
        MatchCollection pans = Regex.Matches(room.Seen["music pan"], "ok (-?[\\d.]+)");
        Assert.NotEqual(pans[0].Value, pans[1].Value);
        Assert.Contains("ok 0.5", room.Seen["mic meter"]);
    }
}
