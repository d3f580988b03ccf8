// The video and media jobs (E1/J33-J39; E2/J34-J40; D1/J16, J18), run through the player program against the server stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;
using Xunit;

// The cockpit of a free-flight Pro session: the pilot with mono video, the copilot with stereo video; the stream list is refused at
// the pilot's first login and served again before the retry.
public sealed class VideoRoom : IDisposable
{
    internal readonly ServerRun Server = new ServerRun();
    internal readonly LivePlayer Pilot, Copilot;

    public VideoRoom()
    {
        Server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        Server.Edit("sessions.json", "\"nickName\": \"Right Pilot\", \"avatar\": \"2\" }", "\"nickName\": \"Right Pilot\", \"avatar\": \"2\" }, \"main_stream\": \"STEREO\"");
        Server.Edit("http.json", "\"getRTMPURLS\":", "\"getRTMPURLS-off\":");
        Pilot = new LivePlayer(Room.Player(Server, 1), Room.SignIn("1111", "pilot"));
        Room.Wait(() => Server.Output, "HTTP 404 /admin/apisessions.php?action=getRTMPURLS");
        Server.Edit("http.json", "\"getRTMPURLS-off\":", "\"getRTMPURLS\":");
        Copilot = new LivePlayer(Room.Player(Server, 1), Room.SignIn("2222", "copilot"));
        foreach (LivePlayer p in new[] { Pilot, Copilot })
        {
            p.WaitFor("AddLocalCustomAvatar", p.WaitFor("[scene] cockpit"));
        }
        // T before any video box list: nothing to move, nothing sent.
        int mark = Server.Output.Length, heard = Copilot.Output.Length;
        Copilot.Do("key t");
        Copilot.Do("wait 0.3");
        NoBoxes = Server.Output.Substring(mark) + Copilot.Output.Substring(heard);
    }

    internal readonly string NoBoxes;

    // Repeats a command, each time after before if given, until its output satisfies done, for at most 40 s; returns the last output.
    internal static string Until(LivePlayer p, string command, Func<string, bool> done, Action before = null)
    {
        var clock = Stopwatch.StartNew();
        string output;
        do
        {
            before?.Invoke();
        }
        while (!done(output = p.Do(command)) && clock.ElapsedMilliseconds < 40000);
        return output;
    }

    internal static string Until(LivePlayer p, string command, string text) => Until(p, command, o => o.Contains(text));

    public void Dispose()
    {
        Pilot.Dispose();
        Copilot.Dispose();
        Server.Dispose();
    }
}

public class VideoRoomTests : IClassFixture<VideoRoom>
{
    const string Right = "PilotScreen(Clone)/Panels/RightPanel", Photo = Right + "/PhotoButton(Clone)", Record = Right + "/RecordVideoButton(Clone)",
        Latest = Right + "/ImagePreview(Clone)", Media = "PilotScreen(Clone)/MediaPanel";
    readonly ServerRun server;
    readonly LivePlayer pilot, copilot;
    readonly string noBoxes;

    public VideoRoomTests(VideoRoom room)
    {
        noBoxes = room.NoBoxes;
        server = room.Server;
        pilot = room.Pilot;
        copilot = room.Copilot;
    }

    string Image => $"{{\"url\":\"http://{server.Address}/files/media1.png\"";

    // E2/J34, D1/J16: the photo button clicks, blinks, sends the shot and logs it; the drone's echo blinks the other seat's button; the
    // interval button sends its request and the drone's status sets it; the capture count shows on both.
    [Fact]
    public void PhotoShotIntervalAndCount()
    {
        string shot = pilot.Do($"click {Photo}/TakePhoto\ncall {Photo}/TakePhoto ToggleButton.get_isOn\ncall Managers/SoundManager/efxSource AudioSource.get_clip");
        Assert.True(server.WaitFor("\"m\":\"shoot_photo\",\"p\":null"));
        string echo = VideoRoom.Until(copilot, $"call {Photo}/TakePhoto ToggleButton.get_isOn", o => o.Contains("ok True"), () => server.Type("pub 1 shoot_photo"));
        string interval = pilot.Do($"click {Photo}/TakePhotoMulti\ncall {Photo}/TakePhotoMulti ToggleButton.get_isOn");
        Assert.True(server.WaitFor("\"m\":\"camera_interval_shoot\",\"p\":null"));
        server.Type("pub 1 camera_interval {\"s\":1}");
        string started = VideoRoom.Until(copilot, $"call {Photo}/TakePhotoMulti ToggleButton.get_isOn", "ok True");
        server.Type("pub 1 camera_interval {\"s\":-1}");
        string failed = VideoRoom.Until(pilot, $"call {Photo}/TakePhotoMulti ToggleButton.get_isOn", "ok False");
        server.Type("pub 1 capture_count {\"count\":3}");

        Assert.Matches("(?s)imageCapture.*ok True.*ok buttonClickClip", shot);
        Assert.Contains("ok True", echo);
        Assert.Contains("ok True", interval);
        Assert.Contains("ok True", started);
        Assert.Contains("ok False", failed);
        foreach (LivePlayer p in new[] { pilot, copilot })
        {
            Assert.Contains("MediaCountText \"3\"", VideoRoom.Until(p, "show " + Photo, "MediaCountText \"3\""));
        }
    }

    // E2/J35: the record button sends its request and flips; the drone's recording status turns it on for 1 and off otherwise.
    [Fact]
    public void RecordFollowsTheRecordingStatus()
    {
        string clicked = pilot.Do($"click {Record}\ncall {Record} ToggleButton.get_isOn");
        Assert.True(server.WaitFor("\"m\":\"record_video\",\"p\":null"));
        server.Type("pub 1 recording_status {\"s\":0}");
        string stopped = VideoRoom.Until(pilot, $"call {Record} ToggleButton.get_isOn", "ok False");
        server.Type("pub 1 recording_status {\"s\":1}");
        string recording = VideoRoom.Until(copilot, $"call {Record} ToggleButton.get_isOn", "ok True");
        server.Type("pub 1 recording_status {\"s\":-2}");
        string failed = VideoRoom.Until(copilot, $"call {Record} ToggleButton.get_isOn", "ok False");

        Assert.Contains("OnRecordVideoClicked", clicked);
        Assert.Contains("ok True", clicked);
        Assert.Contains("ok False", stopped);
        Assert.Contains("ok True", recording);
        Assert.Contains("ok False", failed);
    }

    // E2/J36, D1/J18: counters and storage from the room variables; the arrows and preview request a media item and show the served
    // image, or the placeholder when the url fails; storage buttons (SD only with an SD card); format after the popup's yes; "NA".
    [Fact]
    public void MediaPanelCountsPreviewStorageAndFormat()
    {
        server.Type("rv 1 storagedetails {\"ri\":100,\"ti\":512,\"rs\":0,\"ts\":0}");
        server.Type("rv 1 preview {\"tm\":10,\"ci\":2,\"pe\":1,\"sl\":0}");
        string counted = VideoRoom.Until(copilot, "show " + Media, o => o.Contains("Total \"3/10\"") && o.Contains("100/512 MB"));
        VideoRoom.Until(pilot, "show " + Media, o => o.Contains("Total \"3/10\"") && o.Contains("100/512 MB"));
        string moved = pilot.Do($"click {Media}/RightButton\nclick {Media}/RightButton\nclick {Media}/LeftButton\nclick {Media}/PreviewButton\nshow {Media}");
        Assert.True(server.WaitFor("\"m\":\"media_request\",\"p\":{\"index\":3,\"isPreview\":0}"));
        server.Type($"pub 1 media_preview {Image},\"i\":3}}");
        string shown = VideoRoom.Until(pilot, $"show {Media}", "Total \"4/10\"") + pilot.Do($"look {Media}/Preview/Image");
        server.Type($"pub 1 media_preview {{\"url\":\"http://{server.Address}/files/none.png\",\"i\":4}}");
        string failed = VideoRoom.Until(pilot, $"show {Media}/Preview", "NoImage");
        int mark = server.Output.Length;
        pilot.Do($"click {Media}/SdStorage\nclick {Media}/InternalStorage");
        Assert.True(server.WaitFor("\"m\":\"MEDIA_SET\",\"p\":{\"s\":0,\"sl\":0}"));
        string noCard = server.Output.Substring(mark);
        server.Type("rv 1 storagedetails {\"ri\":100,\"ti\":512,\"rs\":1000,\"ts\":2048}");
        VideoRoom.Until(pilot, $"click {Media}/SdStorage", _ => server.Output.Contains("\"p\":{\"s\":1,\"sl\":1}"));
        string sd = pilot.Do($"show {Media}/Storage\ncall {Media}/SdStorage ToggleButtonColor.get_isOn\nclick {Media}/FormatButton\nshow CockpitCanvas/Popup");
        pilot.Do("click CockpitCanvas/Popup/Window/YesButton");
        Assert.True(server.WaitFor("\"m\":\"formatsd\""));
        server.Type("rv 1 preview {\"tm\":0,\"ci\":0,\"pe\":1,\"sl\":1}");
        string none = VideoRoom.Until(pilot, "show " + Media, "Total \"NA\"");

        Assert.Matches("Index \"3\"\\s+Total \"3/10\"", counted);
        Assert.Matches("Index \"4\"\\s+Total \"3/10\"(?s).*Preview\\s+Loading", moved);
        Assert.Contains("image 4x3", shown);
        Assert.Matches("Total \"4/10\"(?s).*Preview\\s+Image\\s+InternalStorage", shown);
        Assert.Matches("Preview\\s+NoImage", failed);
        Assert.DoesNotContain("\"sl\":1", noCard);
        Assert.Matches("Text \"1000/2048 MB\"(?s).*ok True.*Window\\s+Text \"Do you want to format sd card \\?\"\\s+YesButton", sd);
        Assert.DoesNotContain("Window", pilot.Do("show CockpitCanvas/Popup"));
        Assert.Matches("Index \"\"\\s+Total \"NA\"", none);
    }

    // E2/J37, D1/J18: the quick preview opens on every seat together, asks for the latest item and shows it; closing and the drone's
    // stop hide it everywhere.
    [Fact]
    public void LatestMediaPreviewOnEverySeat()
    {
        server.Type("rv 1 preview {\"tm\":5,\"ci\":0,\"pe\":0,\"sl\":0}");
        foreach (LivePlayer p in new[] { pilot, copilot })
        {
            VideoRoom.Until(p, "show " + Media, "Total \"1/5\"");
        }
        pilot.Do($"click {Latest}/PreviewButton");
        Assert.True(server.WaitFor("\"m\":\"media_request_sync\",\"p\":{\"s\":true}"));
        Assert.True(server.WaitFor("\"m\":\"media_request\",\"p\":{\"index\":4,\"isPreview\":1}"));
        string opened = VideoRoom.Until(copilot, $"show {Latest}", "Preview\n") + copilot.Do($"look {Latest}/PreviewButton/Icon");
        server.Type($"pub 1 media_preview {Image},\"i\":4}}");
        string pilotImage = VideoRoom.Until(pilot, $"look {Latest}/Preview/Image", "image 4x3");
        string copilotImage = VideoRoom.Until(copilot, $"look {Latest}/Preview/Image", "image 4x3");
        pilot.Do($"click {Latest}/PreviewButton");
        string closed = VideoRoom.Until(copilot, $"show {Latest}", o => !o.Contains("Preview\n")) + copilot.Do($"look {Latest}/PreviewButton/Icon");
        pilot.Do($"click {Latest}/PreviewButton");
        VideoRoom.Until(copilot, $"show {Latest}", "Preview\n");
        server.Type("pub 1 media_stop");
        string stopped = VideoRoom.Until(copilot, $"show {Latest}", o => !o.Contains("Preview\n"));

        Assert.Contains("rotation (0.00, 0.00, 180.00)", opened);
        Assert.Contains("image 4x3", pilotImage);
        Assert.Contains("image 4x3", copilotImage);
        Assert.DoesNotContain("Preview\n", closed);
        Assert.Contains("rotation (0.00, 0.00, 0.00)", closed);
        Assert.DoesNotContain("Preview\n", stopped);
    }

    // E1/J33-J35, J19's zoom: each seat shows the screen of its video mode; the flat panel fits the stream's frame size; the stereo
    // slider moves the eye screens apart; the zoom slider starts at the saved level.
    [Fact]
    public void ScreensByModeAspectFitAndStereoSeparation()
    {
        string mono = pilot.Do("show CockpitCanvas/VideoScreens\nlook CockpitCanvas/VideoPanel\nvideosize 640 480\nlook CockpitCanvas/VideoPanel\n" +
            "videosize 1920 800\nlook CockpitCanvas/VideoPanel");
        string stereo = copilot.Do("show CockpitCanvas/VideoScreens\ncall CockpitCanvas/StereoSettings/Separation Slider.set_value 0.1\n" +
            "look WebRTCPlayerStereo(Clone)/LeftScreen\nlook WebRTCPlayerStereo(Clone)/RightScreen\ncall CockpitCanvas/StereoSettings/Zoom Slider.get_value");

        Assert.Matches("VideoScreens\\s+ScreenMono\\n(?! )", mono);
        Assert.Matches("(?s)scale \\(1.00, 0.56, 1.00\\).*scale \\(1.33, 1.00, 1.00\\).*scale \\(1.00, 0.42, 1.00\\)", mono);
        Assert.Matches("VideoScreens\\s+ScreenStereo\\n(?! )", stereo);
        Assert.Matches("(?s)position \\(0.10, 0.00, 0.00\\).*position \\(-0.10, 0.00, 0.00\\).*ok 0.5", stereo);
    }

    // E1/J37: the stream list is fetched at login, and a failure is tried again 5 s later.
    [Fact]
    public void StreamListRetriedAfterAFailure()
    {
        const string fetch = " /admin/apisessions.php?action=getRTMPURLS&sfsRoomId=1&sessionkey=key1111";
        Assert.True(server.WaitFor("HTTP 200" + fetch));
        Assert.True(server.Output.IndexOf("HTTP 404" + fetch) < server.Output.IndexOf("HTTP 200" + fetch));
    }

    // E1/J38: the room variable places the enabled video boxes; their videos load one at a time, the next once the first connects;
    // T sends the list with the boxes moved, and nothing before there is a list.
    [Fact]
    public void VideoBoxesPlacedAndLoadedInTurn()
    {
        server.Type("rv 1 videoboxes {\"streams\":[{\"key\":\"camA\",\"enabled\":true,\"position\":[0,0,0],\"rotation\":[0,0,0],\"lookAt\":true,\"scale\":2}," +
            "{\"key\":\"camB\",\"enabled\":true,\"position\":[90,1,0],\"rotation\":[0,45,0],\"lookAt\":false,\"scale\":1}," +
            "{\"key\":\"camC\",\"enabled\":false,\"position\":[0,0,0],\"rotation\":[0,0,0],\"lookAt\":false,\"scale\":1}]}");
        int loading = copilot.WaitFor("VideoLoadingcamA");
        string placed = copilot.Do("show VideoBoxes\nlook VideoBoxes/VideoBox(Clone)");
        copilot.Do("call VideoBoxes/VideoBox(Clone)/VideoRender WebRTCPlayer.SetConnected true");
        int next = copilot.WaitFor("VideoLoadingcamB", loading);
        int mark = server.Output.Length;
        copilot.Do("key t");
        Room.Wait(() => server.Output, "SetRoomVariables {\"v\":[{\"n\":\"videoboxes\",\"v\":{\"streams\":[{\"key\":\"camA\"", mark);

        Assert.DoesNotContain("videoboxes", noBoxes);
        Assert.DoesNotContain("Exception", noBoxes);

        Assert.DoesNotContain("VideoLoadingcamB", copilot.Output.Substring(0, copilot.Output.IndexOf("VideoLoaded camA")));
        Assert.Matches("VideoBoxes\\s+VideoBox\\(Clone\\)\\s+VideoRender\\s+VideoBox\\(Clone\\)\\n(?! )", placed);
        Assert.Contains("position (0.00, 0.00, 1.50) rotation (0.00, 180.00, 0.00) scale (2.00, 2.00, 2.00)", placed);
        Assert.DoesNotContain("VideoLoadingcamC", copilot.Output);
    }

    // E1/J39: the room variable shows the enabled text boxes with their text, place and scale; T sends the variable.
    [Fact]
    public void TextBoxesShownAndSent()
    {
        server.Type("rv 1 textboxes {\"texts\":[{\"id\":\"t1\",\"text\":\"Hello pilot\",\"scale\":2,\"enabled\":true,\"position\":[0,0.5,0],\"rotation\":[0,0,0],\"lookAt\":false}," +
            "{\"id\":\"t2\",\"text\":\"Hidden\",\"scale\":1,\"enabled\":false,\"position\":[90,0,0],\"rotation\":[0,0,0],\"lookAt\":true}]}");
        string shown = VideoRoom.Until(pilot, "show TextBoxes", "Hello pilot") + pilot.Do("look TextBoxes/TextBox(Clone)");
        int mark = server.Output.Length;
        pilot.Do("key t");
        Room.Wait(() => server.Output, "SetRoomVariables {\"v\":[{\"n\":\"textboxes\",\"v\":{\"texts\":[{\"id\":\"t1\"", mark);

        Assert.Matches("TextBoxes\\s+TextBox\\(Clone\\)\\s+Text \"Hello pilot\"\n(?! )", shown);
        Assert.Contains("position (0.00, 0.00, 2.00) rotation (0.00, 0.00, 0.00) scale (2.00, 2.00, 2.00)", shown);
    }
}

public class Video360Test
{
    // E1/J33, E2/J36: a 360 seat outside free flight shows the 360 screen and its controls, I swaps it for the flat view, the flat panel
    // keeps its scale, and the media panel turns itself off; without a keyboard the screens stay as they are.
    [Fact]
    public void Screen360ControlsAndNoMediaPanelOnATour()
    {
        using var server = new ServerRun();
        server.Edit("sfs.json", "\"Session Room 1\", \"vars\": { \"isCockpit\": false", "\"Session Room 1\", \"vars\": { \"isCockpit\": true");
        server.Edit("sessions.json", "\"nickName\": \"Right Pilot\", \"avatar\": \"2\" }", "\"nickName\": \"Right Pilot\", \"avatar\": \"2\" }, \"main_stream\": \"THREESIXTY\", \"Mode\": \"Tour\"");
        using var p = new LivePlayer(Room.Player(server, 1), Room.SignIn("2222", "copilot"));
        p.WaitFor("AddLocalCustomAvatar", p.WaitFor("[scene] cockpit"));
        string screens = p.Do("show CockpitCanvas/VideoScreens\nkey i\nshow CockpitCanvas/VideoScreens\nvideosize 640 480\nlook CockpitCanvas/VideoPanel\nshow PilotScreen(Clone)");
        string keyless = p.Do("keyboard off\nwait 0.3\nshow CockpitCanvas/VideoScreens");

        Assert.Matches("VideoScreens\\s+Screen360\\s+Controls360\\n(?! )(?s).*VideoScreens\\s+Screen360Flat\\s+Controls360\\n(?! )", screens);
        Assert.Contains("scale (1.00, 1.00, 1.00)", screens);
        Assert.Matches("PilotScreen\\(Clone\\)\\s+Panels", screens);
        Assert.DoesNotContain("MediaPanel", screens);
        Assert.DoesNotContain("VideoScreenEnabler", keyless);
        Assert.Contains("Screen360Flat", keyless);
    }
}

public class MediaPreviewManagerTest
{
    // E2/J38, J39: a caller of the background fetcher asks for an item, which goes to the drone; the image that the drone's answer names
    // is awaited on its web request and handed to the caller.
    [Fact]
    public async Task GetImageRequestsAndTheAnswerDownloads()
    {
        using var server = new ServerRun();
        var sfm = new GameObject("SmartfoxManager").AddComponent<SmartfoxManager>();
        sfm.sfs = new SmartFox();
        sfm.sfs.Connect(new ConfigData { Port = server.SfsPort });
        Assert.True(SpinWait.SpinUntil(() => sfm.sfs.IsConnected, 15000));
        var got = new TaskCompletionSource<(int, Texture)>();
        MediaPreviewManager.OnTextureDownloaded += (i, t) => got.TrySetResult((i, t));

        Assert.Null(MediaPreviewManager.Instance.GetImage(2));
        Assert.True(server.WaitFor("\"m\":\"media_request\",\"p\":{\"index\":2,\"isPreview\":0}"));
        var answer = new SFSObject();
        answer.PutUtfString("url", $"http://{server.Address}/files/media1.png");
        answer.PutInt("i", 2);
        sfm.sfsPublicMessages.MediaPreview(new BaseEvent("publicMessage", new Dictionary<string, object> { ["data"] = answer }));
        (int index, Texture texture) = await got.Task.WaitAsync(TimeSpan.FromSeconds(15));
        Assert.Equal(2, index);
        Assert.Equal((4, 3), (texture.width, texture.height));
    }
}

public class OpenFileSampleTest
{
    // E2/J40: the file chosen in the dialog is opened into the sample's image and text.
    [Fact]
    public void ChosenImageAndTextOpen()
    {
        string source = Assembly.Load("Server").GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "DataDir").Value;
        string text = Path.Combine(PlayerRun.NewDataDir(), "note.txt");
        File.WriteAllText(text, "A note from the disk");
        string[] s = PlayerRun.Run(PlayerRun.NewDataDir(), "scene OpenFileSample", "click OpenFileCanvas/OpenTextButton", "wait 0.5", "look OpenFileCanvas/Image",
            "file " + Path.Combine(source, "files", "media1.png"), "click OpenFileCanvas/OpenImageButton", "file " + text, "click OpenFileCanvas/OpenTextButton",
            "wait 1", "look OpenFileCanvas/Image", "show OpenFileCanvas");

        Assert.DoesNotContain("image", s[4]);
        Assert.Contains("image 4x3", s[10]);
        Assert.Contains("Output \"A note from the disk\"", s[11]);
    }
}
