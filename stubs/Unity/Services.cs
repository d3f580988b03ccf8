// Stand-in for Unity Gaming Services (Unity.Services.Core, Unity.Services.Analytics): initialisation completes at once; analytics events are recorded and printed, never sent.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        public static Task InitializeAsync()
        {
            // Completes at once and cannot fail in this stub, whereas Unity Gaming Services
            // initialise asynchronously and can fault.
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Analytics
{
    public sealed class AnalyticsService
    {
        private bool collecting;

        public static AnalyticsService Instance { get; } = new AnalyticsService();

        public List<string> RecordedEvents { get; } = new List<string>();

        public void StartDataCollection()
        {
            collecting = true;
            Debug.Log("Analytics: data collection started");
        }

        public void RecordEvent(string eventName)
        {
            if (!collecting)
            {
                Debug.Log("Analytics: event dropped, no consent yet: " + eventName);
                return;
            }
            RecordedEvents.Add(eventName);
            Debug.Log("Analytics event: " + eventName);
        }
    }
}
