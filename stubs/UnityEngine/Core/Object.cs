// Stand-in for UnityEngine.Object: identity, names, live-object registry, Instantiate as a deep copy, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        internal static readonly List<Object> Live = new List<Object>();
        static readonly List<(Object obj, float due)> DestroyQueue = new List<(Object, float)>();
        static int nextId = 1;

        int instanceId;
        string objectName = "";
        internal bool destroyed;
        internal bool keepOnLoad;

        public Object()
        {
            instanceId = nextId++;
            Live.Add(this);
        }

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => instanceId;

        public override string ToString() => $"{name} ({GetType().FullName})";

        public override int GetHashCode() => instanceId;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                DestroyQueue.Add((obj, Time.time + t));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                obj.DestroyNow();
            }
        }

        internal static void ProcessDestroyQueue()
        {
            float now = Time.time;
            var due = DestroyQueue.Where(d => d.due <= now).ToList();
            foreach (var d in due)
            {
                DestroyQueue.Remove(d);
                if (!IsNull(d.obj))
                {
                    d.obj.DestroyNow();
                }
            }
        }

        internal virtual void DestroyNow() => MarkDestroyed();

        internal void MarkDestroyed()
        {
            FrameLoop.Destroying(this);
            destroyed = true;
            Live.Remove(this);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Live.OfType<T>().Where(o => o.IsActiveForFind()).ToArray();

        internal virtual bool IsActiveForFind() => true;

        public static T Instantiate<T>(T original) where T : Object => (T)CloneObject(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)CloneObject(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)CloneObject(original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)CloneObject(original, null, false, (position, rotation));

        static Object CloneObject(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? place = null)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // A copy of anything other than a GameObject or Component is a shallow member
                // copy, so lists and other reference fields stay shared with the original. Unity's
                // Instantiate copies the serialized data and gives the copy its own lists.
                Object copy = (Object)original.MemberwiseCloneAsNew();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject goCopy = GameObject.CloneHierarchy(sourceGo, map);
            goCopy.name = sourceGo.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component c)
                {
                    RemapReferences(c, map);
                }
            }
            goCopy.transform.SetParent(parent, worldPositionStays);
            if (place != null)
            {
                goCopy.transform.position = place.Value.pos;
                goCopy.transform.rotation = place.Value.rot;
            }
            FrameLoop.Instantiated(goCopy);
            return original is Component ? map[original] : goCopy;
        }

        internal object MemberwiseCloneAsNew()
        {
            var copy = (Object)MemberwiseClone();
            copy.SetFreshIdentity();
            return copy;
        }

        void SetFreshIdentity()
        {
            instanceId = nextId++;
            destroyed = false;
            keepOnLoad = false;
            Live.Add(this);
        }

        // As Unity's copy of serialized data: a field that Unity doesn't serialize starts as a new instance has it, a serialized list or
        // array is the copy's own, and references into the copied hierarchy point to their copies.
        static void RemapReferences(Component c, Dictionary<Object, Object> map)
        {
            Object fresh = null;
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly)
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) ||
                        typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType))
                    {
                        if (fresh is null)
                        {
                            fresh = (Object)Activator.CreateInstance(c.GetType(), true);
                            Live.Remove(fresh);
                        }
                        f.SetValue(c, f.GetValue(fresh));
                        continue;
                    }
                    object value = f.GetValue(c);
                    // Only the list or array itself is copied. A field or element that holds an
                    // instance of a serializable class stays shared with the original, whereas
                    // Unity's copy of serialized data gives the clone its own instance.
                    if (value is IList own && !(value is string))
                    {
                        value = own is Array a ? a.Clone() : Activator.CreateInstance(own.GetType(), own);
                        f.SetValue(c, value);
                    }
                    if (value is Object v && map.TryGetValue(v, out Object nv))
                    {
                        f.SetValue(c, nv);
                    }
                    else if (value is IList list && list.Cast<object>().Any(e => e is Object o && map.ContainsKey(o)))
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] is Object o && map.TryGetValue(o, out Object no))
                            {
                                list[i] = no;
                            }
                        }
                    }
                }
            }
        }
    }
}
