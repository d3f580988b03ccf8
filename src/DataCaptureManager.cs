// Session data logger: keeps timestamped inputs, telemetry and events, and writes them out when the
// session ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class DataCaptureManager
{
    public static readonly DataCaptureManager Instance = new DataCaptureManager();

    /// <summary>
    /// Entries stay in memory until a SessionEnd event, each as "timestamp kind data".
    /// </summary>
    readonly List<string> entries = new List<string>();

    public void AddInputCommand(string json)
    {
        Add("input", json);
    }

    public void AddPosition(double lat, double lng, double alt)
    {
        // Invariant formatting keeps the decimal point fixed whatever the device culture, so 1.5
        // is written "1.5", never "1,5".
        Add("position", FormattableString.Invariant($"{lat} {lng} {alt}"));
    }

    public void AddSpeed(float speed)
    {
        Add("speed", speed.ToString(CultureInfo.InvariantCulture));
    }

    public void AddRotation(float x, float y, float z)
    {
        Add("rotation", FormattableString.Invariant($"{x} {y} {z}"));
    }

    public void AddHapticData(string json)
    {
        Add("haptics", json);
    }

    public void AddMouseData(float x, float y)
    {
        Add("mouse", FormattableString.Invariant($"{x} {y}"));
    }

    public void AddEvent(string name)
    {
        Add("event", name);
        // SessionEnd is recorded before the flush, so it is the last line written. The file is
        // appended, so earlier sessions stay. Clearing makes the next session start empty.
        if (name == "SessionEnd")
        {
            File.AppendAllLines(Path.Combine(Application.persistentDataPath, "datacapture.log"), entries);
            entries.Clear();
        }
    }

    void Add(string kind, string data)
    {
        // "o" is the round-trip ISO 8601 format, here in UTC.
        entries.Add(DateTime.UtcNow.ToString("o") + " " + kind + " " + data);
    }
}
