// Stand-in for UnityEngine.Component and Behaviour: access to the owning GameObject and its components.
using System;

namespace UnityEngine
{
    public partial class Component
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject => gameObjectRef;

        public Transform transform => gameObjectRef?.transform;

        public override string name
        {
            // Null in this stub when the component has no GameObject, whereas in Unity every live
            // component has one.
            get => gameObjectRef?.name;
            set => gameObjectRef.name = value;
        }

        public string tag
        {
            get => gameObjectRef.tag;
            set => gameObjectRef.tag = value;
        }

        public bool CompareTag(string tag) => gameObjectRef.CompareTag(tag);

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();

        internal override bool IsActiveForFind() => gameObjectRef != null && gameObjectRef.activeInHierarchy;

        internal override void DestroyNow()
        {
            gameObjectRef?.RemoveComponent(this);
            base.DestroyNow();
        }
    }

    public partial class Behaviour
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    FrameLoop.EnabledChanged(this, value);
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObjectRef != null && gameObjectRef.activeInHierarchy;
    }
}
