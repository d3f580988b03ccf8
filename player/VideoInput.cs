// Video and media input: the frame size that the video stream reports, the file a person picks in a file dialog, a sample scene by
// name, and a look at where an object sits and what image it shows.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static partial class Program
{
    // videosize W H: the cockpit's video stream reports frames of W x H pixels.
    [Command("videosize")]
    static string VideoSize(string args)
    {
        string[] a = args.Split(' ');
        if (CockpitLoader.webRTCPlayer == null)
        {
            return "no video";
        }
        CockpitLoader.webRTCPlayer.SetVideoSize(int.Parse(a[0]), int.Parse(a[1]));
        return "ok";
    }

    // file PATH: the file that file dialogs return from now on.
    [Command("file")]
    static string ChooseFile(string path)
    {
        SFB.StandaloneFileBrowser.chosen = path;
        return "ok";
    }
}
