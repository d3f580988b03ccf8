// Stand-in for the Unity player loop: MonoBehaviour messages by reflection, coroutine stepping and an await context, frame by frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class FrameLoop
    {
        static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<MonoBehaviour> Deferred = new List<MonoBehaviour>();
        static readonly FrameContext Context = new FrameContext();
        static int deferDepth;

        internal static int frameCount;

        public static bool QuitRequested { get; private set; }

        // One frame: scene load, Start, Update, coroutines, LateUpdate, end of frame, destroys.
        public static void Frame()
        {
            if (SynchronizationContext.Current != Context)
            {
                SynchronizationContext.SetSynchronizationContext(Context);
            }
            SceneManager.ProcessPendingLoad();
            Time.BeginFrame();
            XR.InputDevices.TrackHead();
            Context.Drain();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                if (Send(b, "Start") is System.Collections.IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            // FixedUpdate is never sent and no physics step runs, unlike Unity's player loop,
            // which calls FixedUpdate at the fixed timestep before Update.
            SendToActive("Update");
            StepCoroutines(false);
            SendToActive("LateUpdate");
            StepCoroutines(true);
            Input.EndFrame();
            InputSystem.Controls.ButtonControl.EndFrame();
            Object.ProcessDestroyQueue();
            frameCount++;
        }

        // Runs frames for the given time at Application.targetFrameRate (60 when unset).
        public static void RunFor(float seconds)
        {
            int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            do
            {
                Frame();
                Thread.Sleep(1000 / rate);
            }
            while (clock.Elapsed.TotalSeconds < seconds && !QuitRequested);
        }

        static List<MonoBehaviour> Behaviours() => Object.Live.OfType<MonoBehaviour>().ToList();

        static void SendToActive(string message)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.isActiveAndEnabled))
            {
                Send(b, message);
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutine.Running.ToList())
            {
                c.Step(endOfFrame);
            }
        }

        static object Send(MonoBehaviour b, string message)
        {
            MethodInfo m = Find(b.GetType(), message);
            if (m == null || !b)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        static MethodInfo Find(Type type, string message)
        {
            if (!Methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                Methods[(type, message)] = m;
            }
            return m;
        }

        // Scene building: Awake/OnEnable wait until the whole scene is built, as in a scene load.
        internal static void BeginDefer() => deferDepth++;

        internal static void EndDefer()
        {
            if (deferDepth == 1)
            {
                SerializedFields.Fill(Deferred);
            }
            if (--deferDepth == 0)
            {
                List<MonoBehaviour> pending = Deferred.ToList();
                Deferred.Clear();
                pending.ForEach(Activate);
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (deferDepth > 0)
                {
                    Deferred.Add(b);
                }
                else
                {
                    Activate(b);
                }
            }
        }

        internal static void Instantiated(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Added(b);
            }
        }

        internal static void ActiveChanged(GameObject go, bool value)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (value)
                {
                    Activate(b);
                }
                else
                {
                    Disable(b);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour, bool value)
        {
            if (behaviour is MonoBehaviour b && b.awoken)
            {
                if (value)
                {
                    Activate(b);
                }
                else
                {
                    Disable(b);
                }
            }
        }

        static void Activate(MonoBehaviour b)
        {
            if (!b || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b && b.isActiveAndEnabled && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour b)
        {
            if (b.enableSent && !b.isActiveAndEnabled)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Destroying(Object o)
        {
            if (o is MonoBehaviour b)
            {
                if (b.enableSent)
                {
                    b.enableSent = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                b.StopAllCoroutines();
            }
        }

        // The window gains or loses focus: OnApplicationFocus(bool) goes to every active behaviour that has it.
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.isActiveAndEnabled))
            {
                for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod("OnApplicationFocus", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, new[] { typeof(bool) });
                    if (m != null)
                    {
                        // An exception thrown by OnApplicationFocus is not caught here and leaves
                        // this loop. Unity logs an exception from a message and goes on to the
                        // next behaviour.
                        m.Invoke(b, new object[] { focus });
                        break;
                    }
                }
            }
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                Send(b, "OnApplicationQuit");
            }
            QuitRequested = true;
        }

        /// <summary>
        /// Only Post is queued for the next frame. Send keeps the base SynchronizationContext
        /// behaviour of running the callback at once on the calling thread. Unity's context, when
        /// called from another thread, queues the work for the main thread and waits for it.
        /// </summary>
        sealed class FrameContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

            public void Drain()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
                {
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
        }
    }
}
