// Queue of cockpit warnings: shows each for a few seconds through displayMessage, then null when empty.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Messages arrive through either AddMessage. Update shows them one at a time, each for displayTime
/// seconds, and sends null once the queue is empty.
/// </summary>
public class WarningMessages : MonoBehaviour
{
    public static WarningMessages Instance;
    /// <summary>
    /// Subscribers get each message as it is shown and null when nothing is left. The empty default
    /// handler lets it fire with none attached.
    /// </summary>
    public static event Action<MessageData> displayMessage = message => { };

    /// <summary>
    /// Seconds each message stays before the next one, or null, replaces it.
    /// </summary>
    [SerializeField] float displayTime = 3f;
    readonly Queue<MessageData> queue = new Queue<MessageData>();
    /// <summary>
    /// The message on screen, or null when there is none. It is also checked to drop a repeat of
    /// that message.
    /// </summary>
    MessageData current;
    /// <summary>
    /// Time.time at which current may be replaced.
    /// </summary>
    float hideTime;

    void Awake()
    {
        Instance = this;
    }

    public void AddMessage(DroneMessage message)
    {
        (string text, MessageBoxType type) = Describe(message);
        // Keeps the enum value along with its text and colour, so receivers can tell which drone
        // event it was.
        Add(new MessageData { message = text, type = type, time = Time.time, messageType = message });
    }

    public void AddMessage(string text, MessageBoxType type)
    {
        Add(new MessageData { message = text, type = type, time = Time.time });
    }

    // A message already shown or waiting is not queued again.
    void Add(MessageData data)
    {
        // Repeats are matched by text alone, so the same text with a different colour or source is
        // still dropped.
        if (current?.message == data.message)
        {
            return;
        }
        foreach (MessageData waiting in queue)
        {
            if (waiting.message == data.message)
            {
                return;
            }
        }
        queue.Enqueue(data);
    }

    void Update()
    {
        // While a message is within its time, nothing changes, even if others are waiting.
        if (current != null && Time.time < hideTime)
        {
            return;
        }
        // A waiting message replaces the current one directly, with no null in between. For
        // example, with displayTime 3, A added at 10 s shows from 10 to 13 s and B, queued
        // meanwhile, from 13 to 16 s. Null follows at 16 s if nothing else came.
        if (queue.Count > 0)
        {
            current = queue.Dequeue();
            hideTime = Time.time + displayTime;
            displayMessage(current);
        }
        else if (current != null)
        {
            // Clearing current lets the same text be added again later.
            current = null;
            displayMessage(null);
        }
    }

    /// <summary>
    /// Maps each known drone event to its on-screen text and colour: green for success, yellow for
    /// notices and red for failures.
    /// </summary>
    static (string, MessageBoxType) Describe(DroneMessage message)
    {
        switch (message)
        {
            case DroneMessage.AutoFlyDestReached: return ("Destination reached", MessageBoxType.GREEN);
            case DroneMessage.AutoFlyStart: return ("Auto flight started", MessageBoxType.GREEN);
            case DroneMessage.AutoFlyStop: return ("Auto flight stopped", MessageBoxType.YELLOW);
            case DroneMessage.BoundaryCrossed: return ("Boundary crossed", MessageBoxType.RED);
            case DroneMessage.BoundaryWarning: return ("Approaching the boundary", MessageBoxType.YELLOW);
            case DroneMessage.CapturePhotoError: return ("Photo capture failed", MessageBoxType.RED);
            case DroneMessage.CaputurePhoto: return ("Photo captured", MessageBoxType.GREEN);
            case DroneMessage.CaputurePhotoMulti: return ("Interval capture started", MessageBoxType.GREEN);
            case DroneMessage.CaputurePhotoMultiStop: return ("Interval capture stopped", MessageBoxType.YELLOW);
            case DroneMessage.CheckShields: return ("Check shields", MessageBoxType.RED);
            case DroneMessage.MissionLoadError: return ("Mission load failed", MessageBoxType.RED);
            case DroneMessage.MissionLoaded: return ("Mission loaded", MessageBoxType.GREEN);
            case DroneMessage.MissionLoading: return ("Loading mission", MessageBoxType.YELLOW);
            case DroneMessage.MoveintoBox: return ("Move into the box", MessageBoxType.YELLOW);
            case DroneMessage.NoMediaCard: return ("No media card", MessageBoxType.RED);
            case DroneMessage.RaceCompleted: return ("Race completed", MessageBoxType.GREEN);
            case DroneMessage.RaceFailed: return ("Race failed", MessageBoxType.RED);
            case DroneMessage.RecardingVideoStared: return ("Recording started", MessageBoxType.GREEN);
            case DroneMessage.RecardingVideoStartError: return ("Recording could not start", MessageBoxType.RED);
            case DroneMessage.RecardingVideoStopError: return ("Recording could not stop", MessageBoxType.RED);
            case DroneMessage.RecardingVideoStopped: return ("Recording stopped", MessageBoxType.YELLOW);
            case DroneMessage.ReferencePointRemoved: return ("Reference point removed", MessageBoxType.YELLOW);
            case DroneMessage.ReferencePointSet: return ("Reference point set", MessageBoxType.GREEN);
            case DroneMessage.ReturningToBase: return ("Returning to base", MessageBoxType.YELLOW);
            case DroneMessage.ScanStarted: return ("Scan started", MessageBoxType.GREEN);
            case DroneMessage.ScanStopped: return ("Scan stopped", MessageBoxType.YELLOW);
            case DroneMessage.Takeoff: return ("Takeoff", MessageBoxType.GREEN);
            case DroneMessage.TakeoffError: return ("Takeoff failed", MessageBoxType.RED);
            // Any other value shows its enum name in yellow.
            default: return (message.ToString(), MessageBoxType.YELLOW);
        }
    }
}
