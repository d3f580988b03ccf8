// Stand-in for UnityEngine.EventSystems: EventSystem selection, event data, handler interfaces and EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        int ownerId;

        // Instantiate copies components member by member; a copy gets its own events and lists on first use.
        protected T Owned<T>(ref T field)
        {
            if (ownerId != GetInstanceID())
            {
                ownerId = GetInstanceID();
                ResetCopiedFields();
            }
            return field;
        }

        protected virtual void ResetCopiedFields() { }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored and nothing is stored, while Unity's event data
        /// keeps it and reads and sets the selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        static EventSystem instance;

        public static EventSystem current
        {
            get
            {
                if (!instance || !instance.isActiveAndEnabled)
                {
                    instance = FindObjectOfType<EventSystem>();
                }
                return instance;
            }
            set => instance = value;
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject)
            {
                return;
            }
            var data = new BaseEventData(this);
            GameObject old = currentSelectedGameObject;
            // The selection changes before the deselect handlers run, so they already see the new
            // object; Unity sends deselect first and changes the selection between the two calls,
            // and it ignores a selection made from inside these handlers, which here would nest.
            currentSelectedGameObject = selected;
            if (old)
            {
                Send<IDeselectHandler>(old, h => h.OnDeselect(data));
            }
            if (selected)
            {
                Send<ISelectHandler>(selected, h => h.OnSelect(data));
            }
        }

        // Calls the handler on every enabled component of the object that implements it, as ExecuteEvents does.
        public static void Send<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            foreach (T h in target.GetComponents<T>())
            {
                if (!(h is Behaviour b) || b.isActiveAndEnabled)
                {
                    call(h);
                }
            }
        }
    }

    /// <summary>
    /// Unity's enum also has drag, drop, scroll, move and other entries, so from Select on these
    /// numeric values differ from Unity's.
    /// </summary>
    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        PointerClick,
        Select,
        Deselect,
        Submit,
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler, ISelectHandler, IDeselectHandler, ISubmitHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; } = new List<Entry>();

        void Run(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id)
                {
                    e.callback.Invoke(data);
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData) => Run(EventTriggerType.PointerEnter, eventData);
        public void OnPointerExit(PointerEventData eventData) => Run(EventTriggerType.PointerExit, eventData);
        public void OnPointerDown(PointerEventData eventData) => Run(EventTriggerType.PointerDown, eventData);
        public void OnPointerUp(PointerEventData eventData) => Run(EventTriggerType.PointerUp, eventData);
        public void OnPointerClick(PointerEventData eventData) => Run(EventTriggerType.PointerClick, eventData);
        public void OnSelect(BaseEventData eventData) => Run(EventTriggerType.Select, eventData);
        public void OnDeselect(BaseEventData eventData) => Run(EventTriggerType.Deselect, eventData);
        public void OnSubmit(BaseEventData eventData) => Run(EventTriggerType.Submit, eventData);
    }
}
