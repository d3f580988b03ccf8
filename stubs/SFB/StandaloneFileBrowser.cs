// Stand-in for StandaloneFileBrowser (SFB): a headless machine has no file dialog; the dialog returns the file that the player
// chose (`file PATH`), or nothing.
using System;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        // The file a person would pick in the dialog; null when none is chosen.
        public static string chosen;

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect) =>
            chosen == null ? Array.Empty<string>() : new[] { chosen };
    }
}
