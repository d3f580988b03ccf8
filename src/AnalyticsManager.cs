using UnityEngine;
//Write this at the top of every class which uses the Analytics Service
using Unity.Services.Analytics;

public class AnalyticsManager
{
    /// <summary>
    /// Assumes Unity Services were initialised and collection started, as AnalyticsInit does.
    /// </summary>
    public static void SendCustomEvent(string eventName)
    {
        AnalyticsService.Instance.RecordEvent(eventName);
    }
}
