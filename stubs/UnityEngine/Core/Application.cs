// Stand-in for UnityEngine.Application, Screen, SleepTimeout, SystemInfo and Resources: the host process and machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Read from the entry assembly's version (three parts, or 0.0.0 without one), whereas
        /// Unity takes it from the player settings.
        /// </summary>
        public static string version =>
            Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "0.0.0";

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("DRONE_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "droneclient");
                }
                // Created on every read in this stub, and the path is not Unity's per-platform
                // folder.
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; } = -1;

        public static event Func<bool> wantsToQuit;

        public static void Quit()
        {
            Delegate[] askers = wantsToQuit?.GetInvocationList() ?? Array.Empty<Delegate>();
            if (askers.Cast<Func<bool>>().Select(f => f()).ToList().All(ok => ok))
            {
                PlayerPrefs.Save();
                FrameLoop.Quit();
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public static class SystemInfo
    {
        public static int processorCount => Environment.ProcessorCount;

        public static int processorFrequency => ReadCpuMhz();

        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

        // No graphics device here.
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;

        static int ReadCpuMhz()
        {
            const string info = "/proc/cpuinfo";
            string line = File.Exists(info) ? File.ReadLines(info).FirstOrDefault(l => l.StartsWith("cpu MHz")) : null;
            return line == null ? 0 : (int)double.Parse(line.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();

        // Used by the player: makes an object loadable under a Resources path.
        public static void Register(string path, Object obj) => Registered[path] = obj;

        public static Object Load(string path) => Registered.TryGetValue(path, out Object o) ? o : null;

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // Finished at once in this stub, whereas Unity frees unused assets asynchronously.
            op.Complete();
            return op;
        }
    }
}
