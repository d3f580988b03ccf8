// Stand-in for UnityEngine.GameObject: components, active state, tags, Find, hierarchy copy for Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type t in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
            {
                AddComponent(t);
            }
        }

        public Transform transform => components.Count > 0 ? (Transform)components[0] : null;

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            FrameLoop.ActiveChanged(this, value);
        }

        internal override bool IsActiveForFind() => activeInHierarchy;

        void Attach(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return transform as RectTransform ?? ReplaceTransform();
            }
            // Only the first type named in each RequireComponent is added. Unity's attribute can
            // name up to three types and adds each of them.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            FrameLoop.Added(c);
            return c;
        }

        RectTransform ReplaceTransform()
        {
            Transform old = transform;
            var rt = new RectTransform();
            rt.gameObjectRef = this;
            rt.TakeOver(old);
            components[0] = rt;
            old.DestroyNow();
            return rt;
        }

        internal void RemoveComponent(Component c) => components.Remove(c);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            result.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children.ToList())
            {
                CollectInChildren(child.gameObject, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/', 2);
            foreach (GameObject go in Live.OfType<GameObject>().Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
            {
                if (go.name != parts[0])
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            if (name.Contains('/'))
            {
                return null;
            }
            return Live.OfType<GameObject>().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components)
            {
                c.MarkDestroyed();
            }
            transform.parentRef?.children.Remove(transform);
            transform.parentRef = null;
            MarkDestroyed();
        }

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = (GameObject)source.MemberwiseCloneAsNew();
            go.components = new List<Component>();
            map[source] = go;
            foreach (Component c in source.components)
            {
                var copy = (Component)c.MemberwiseCloneAsNew();
                copy.gameObjectRef = go;
                if (copy is MonoBehaviour b)
                {
                    b.awoken = b.started = b.enableSent = false;
                }
                go.components.Add(copy);
                map[c] = copy;
            }
            Transform t = go.transform;
            t.children = new List<Transform>();
            t.parentRef = null;
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.parentRef = t;
                t.children.Add(childCopy.transform);
            }
            return go;
        }
    }
}
