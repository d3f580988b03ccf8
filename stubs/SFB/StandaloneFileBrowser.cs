// Stand-in for StandaloneFileBrowser (SFB): a headless machine has no file dialog, so nothing is ever selected.
using System;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect) => Array.Empty<string>();
    }
}
