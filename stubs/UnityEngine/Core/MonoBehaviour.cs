// Stand-in for UnityEngine.MonoBehaviour, ScriptableObject and the coroutine/yield types that FrameLoop steps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(routine, this);
            Coroutine.Running.Add(c);
            c.Advance();
            return c;
        }

        // By name: a method of this behaviour (private ones included) that returns an IEnumerator.
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutine.Running.Where(c => ReferenceEquals(c.Owner, this)).ToList())
            {
                c.Stop();
            }
        }
    }

    public sealed partial class GameObject
    {
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // No error is logged when no behaviour has the method. Unity's SendMessage with a
                // value defaults to RequireReceiver and logs an error in that case.
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public partial class Component
    {
        // The object and each of its parents in turn get the message.
        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            // The options argument is ignored and no value is passed, so a missing receiver is
            // never reported, even with RequireReceiver.
            for (Transform t = transform; t; t = t.parent)
            {
                t.gameObject.SendMessage(methodName, null);
            }
        }
    }

    public partial class ScriptableObject
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>
        /// The instance is only constructed here. Awake and OnEnable, which Unity sends to a
        /// ScriptableObject made by CreateInstance, are not called.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        readonly IEnumerator routine;
        internal readonly MonoBehaviour Owner;
        Func<bool> ready;
        bool atEndOfFrame;
        internal bool Done;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            this.routine = routine;
            Owner = owner;
        }

        internal void Stop()
        {
            Done = true;
            Running.Remove(this);
        }

        internal void Step(bool endOfFrame)
        {
            if (!Owner || !Owner.gameObject.activeInHierarchy)
            {
                Stop();
            }
            else if (endOfFrame == atEndOfFrame && (ready == null || ready()))
            {
                Advance();
            }
        }

        internal void Advance()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more || Done)
            {
                Stop();
                return;
            }
            object current = routine.Current;
            int frame = FrameLoop.frameCount;
            atEndOfFrame = current is WaitForEndOfFrame;
            if (current is IEnumerator nested)
            {
                current = Owner.StartCoroutine(nested);
            }
            switch (current)
            {
                case WaitForSeconds w:
                    float until = Time.time + w.Seconds;
                    ready = () => Time.time >= until;
                    break;
                case AsyncOperation op:
                    ready = () => op.isDone;
                    break;
                case Coroutine c:
                    ready = () => c.Done;
                    break;
                default:
                    ready = atEndOfFrame ? null : () => FrameLoop.frameCount > frame;
                    break;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        public readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        private Action<AsyncOperation> handlers;

        // A handler added after the operation has finished is called at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    handlers += value;
                }
            }
            remove => handlers -= value;
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            handlers?.Invoke(this);
        }
    }
}
