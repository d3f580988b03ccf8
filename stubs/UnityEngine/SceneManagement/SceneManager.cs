// Stand-in for UnityEngine.SceneManagement: scene loads run by the frame loop through builders the player registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        static string pending;
        static AsyncOperation pendingOp;

        public static string ActiveSceneName { get; private set; } = "";

        // Used by the player: how the scene of this name is built.
        public static void RegisterBuilder(string sceneName, Action build) => Builders[sceneName] = build;

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            pendingOp = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return pendingOp = new AsyncOperation();
        }

        // Between frames: destroys the roots not kept on load and builds the pending scene.
        internal static void ProcessPendingLoad()
        {
            if (pending == null)
            {
                return;
            }
            string sceneName = pending;
            AsyncOperation op = pendingOp;
            pending = null;
            pendingOp = null;
            if (!Builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in Object.Live.OfType<GameObject>().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
            {
                Object.DestroyImmediate(root);
            }
            ActiveSceneName = sceneName;
            FrameLoop.BeginDefer();
            build();
            FrameLoop.EndDefer();
            op?.Complete();
        }
    }
}
