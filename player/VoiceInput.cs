// Speaking into the microphone: the voice chat stand-in takes it as the local player's speech.
using System;
using System.Globalization;
using Dissonance;
using UnityEngine;

static partial class Program
{
    // mic on [LEVEL]: speaking at LEVEL (0 to 1, 0.5 by default) until mic off; one frame runs.
    [Command("mic")]
    static string Mic(string rest)
    {
        string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var comms = UnityEngine.Object.FindObjectOfType<DissonanceComms>();
        if (a.Length == 0 || comms == null || comms.LocalPlayerName == null)
        {
            return "not found";
        }
        comms.Speak(a[0] == "on", a.Length > 1 ? float.Parse(a[1], CultureInfo.InvariantCulture) : 0.5f);
        FrameLoop.RunFor(0);
        return "ok";
    }
}
