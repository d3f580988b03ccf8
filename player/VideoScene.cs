// Live video and the drone's media: the stream list, the video players' parts and the 360 sphere (persistent), the pilot screen's
// video panel, media panel and right-panel prefabs, the cockpit's video screens, stereo sliders, popup and shared boxes, and the
// open-file sample scene.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class VideoScene
{
    public static void Register() => Scene("OpenFileSample", OpenFileSample);

    static RectTransform Rect(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return (RectTransform)go.transform;
    }

    static TMP_Text Tmp(GameObject parent, string name, string text)
    {
        var t = Child(parent, name).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    // The stream list is fetched at login; the stereo player's eye screens move apart; the 360 sphere turns with the drone.
    public static void Managers(GameObject root, CockpitLoader loader)
    {
        Child(root, "VideoStreamsList").AddComponent<VideoStreamsList>();
        GameObject stereo = loader.webRTCPlayerStereoPrefab;
        var screens = stereo.GetComponent<LiveVideoScreens>();
        screens.leftScreen = Child(stereo, "LeftScreen").transform;
        screens.rightScreen = Child(stereo, "RightScreen").transform;
        Add<StereoSeparationControl>(stereo, ("leftScreen", screens.leftScreen), ("rightScreen", screens.rightScreen));
        stereo.transform.parent.Find("Video360").gameObject.AddComponent<Video360Rotation>();
    }

    // The flat and crew pilot screens: the video panel fitted to the stream, the media panel, and the record and preview prefabs of
    // the right panel.
    public static void PilotScreen(GameObject screen, CockpitObjectLoader loader)
    {
        GameObject panel = Child(screen, "MediaPanel");
        Button(panel, "LeftButton", "<", null);
        Tmp(panel, "Index", "");
        Tmp(panel, "Total", "");
        Button(panel, "RightButton", ">", null);
        Button(panel, "PreviewButton", "Preview", null);
        GameObject preview = Child(panel, "Preview");
        Child(preview, "Image").AddComponent<RawImage>();
        Text(Child(preview, "Loading"), "Text", "Loading...");
        Text(Child(preview, "NoImage"), "Text", "No image");
        var internalStorage = Button(panel, "InternalStorage", "Internal", null).gameObject.AddComponent<ToggleButtonColor>();
        var sdStorage = Button(panel, "SdStorage", "SD card", null).gameObject.AddComponent<ToggleButtonColor>();
        GameObject storage = Child(panel, "Storage");
        Button(panel, "FormatButton", "Format", null);
        var media = Add<MediaPreviewControl>(panel, ("previewImage", preview.transform.Find("Image").GetComponent<RawImage>()), ("previewObject", preview),
            ("loadingObject", preview.transform.Find("Loading").gameObject), ("noImageObject", preview.transform.Find("NoImage").gameObject),
            ("internalStorage", internalStorage), ("sdStorage", sdStorage), ("StorageText", Tmp(storage, "Text", "")),
            ("storageIcon", Child(storage, "Icon").AddComponent<Image>()), ("currentImageIndexText", panel.transform.Find("Index").GetComponent<TMP_Text>()),
            ("totalImagesText", panel.transform.Find("Total").GetComponent<TMP_Text>()));
        foreach (var (button, method) in new[] { ("LeftButton", "LeftButtonClicked"), ("RightButton", "RightButtonClicked"), ("PreviewButton", "PreviewButtonClicked"),
            ("InternalStorage", "OnInternalStorageClicked"), ("SdStorage", "OnSdStorageClicked"), ("FormatButton", "OnFormatClicked") })
        {
            Add<UiEvent>(panel.transform.Find(button).gameObject, ("target", media), ("method", method));
        }

        GameObject assets = screen.transform.parent.gameObject;
        GameObject record = Button(assets, "RecordVideoButton", "Record", null).gameObject;
        record.AddComponent<RecordVideoButton>();
        Set(loader, "videoButtonPrefab", record);
        GameObject latest = Child(assets, "ImagePreview");
        Button(latest, "PreviewButton", "Latest", null);
        GameObject shown = Child(latest, "Preview");
        var image = Add<MediaGetImage>(latest, ("iconRectTrans", Rect(latest.transform.Find("PreviewButton").gameObject, "Icon")), ("previewObject", shown),
            ("previewImage", Child(shown, "Image").AddComponent<RawImage>()), ("loadingObject", Child(shown, "Loading")));
        Add<UiEvent>(latest.transform.Find("PreviewButton").gameObject, ("target", image), ("method", "PreviewButtonClicked"));
        Set(loader, "imagePreviewPrefab", latest);
    }

    // The screens by video mode, the stereo sliders, the confirmation popup, and the operator's video and text boxes around the pilot.
    public static void Cockpit(GameObject canvas)
    {
        GameObject screens = Child(canvas, "VideoScreens");
        Add<VideoScreenEnabler>(screens, ("screenMono", Child(screens, "ScreenMono")), ("screenStereo", Child(screens, "ScreenStereo", false)),
            ("screen360", Child(screens, "Screen360", false)), ("screen360Flat", Child(screens, "Screen360Flat", false)));
        Add<Video360ControlsEnabler>(screens, ("controls360", Child(screens, "Controls360")));
        GameObject stereo = Child(canvas, "StereoSettings");
        Add<StereoSeparateController>(stereo, ("slider", Child(stereo, "Separation").AddComponent<Slider>()));
        Add<StereoZoomControl>(stereo, ("slider", Child(stereo, "Zoom").AddComponent<Slider>()));

        GameObject popup = Child(canvas, "Popup");
        GameObject window = Child(popup, "Window", false);
        Add<PopupWindowManager>(popup, ("window", window), ("text", Tmp(window, "Text", "")), ("okButton", Button(window, "YesButton", "Yes", null)),
            ("cancelButton", Button(window, "NoButton", "No", null)));

        GameObject box = Prefab("VideoBox");
        Add<VideoBox>(box, ("videoRenderObject", Child(box, "VideoRender", false)));
        box.transform.Find("VideoRender").gameObject.AddComponent<WebRTCPlayer>();
        Add<VideoBoxesController>(Root("VideoBoxes"), ("videoBox", box.GetComponent<VideoBox>()));
        GameObject text = Prefab("TextBox");
        Add<TextBoxDisplay>(text, ("text", Tmp(text, "Text", "")));
        Add<TextBoxesControl>(Root("TextBoxes"), ("textboxPrefab", text.GetComponent<TextBoxDisplay>()));
    }

    // The file-browser samples: a button that opens an image into a raw image, and one that opens a text file into a text.
    static void OpenFileSample()
    {
        Events();
        GameObject canvas = Root("OpenFileCanvas");
        Button(canvas, "OpenImageButton", "Open image", null).gameObject.AddComponent<CanvasSampleOpenFileImage>().output = Child(canvas, "Image").AddComponent<RawImage>();
        Button(canvas, "OpenTextButton", "Open text", null).gameObject.AddComponent<CanvasSampleOpenFileText>().output = Text(canvas, "Output", "");
    }
}
