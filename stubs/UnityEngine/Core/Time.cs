// Stand-in for UnityEngine.Time and UnityEngine.Debug: real clock time, log lines to standard output.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static float frameStart = -1f;

        /// <summary>
        /// Before any frame begins this reads the live clock, while Unity's time is the current
        /// frame's start time.
        /// </summary>
        public static float time => frameStart < 0f ? (float)Clock.Elapsed.TotalSeconds : frameStart;

        public static float deltaTime { get; private set; }

        internal static void BeginFrame()
        {
            float now = (float)Clock.Elapsed.TotalSeconds;
            deltaTime = frameStart < 0f ? 0f : now - frameStart;
            frameStart = now;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}
