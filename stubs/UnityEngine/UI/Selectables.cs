// Stand-in for Unity UI (uGUI) controls: Selectable, Button, Toggle, Slider, Dropdown, ScrollRect, raising their events as the real ones do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        protected bool Usable => interactable && isActiveAndEnabled;

        public void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent click;

        public ButtonClickedEvent onClick => Owned(ref click);

        protected override void ResetCopiedFields() => click = new ButtonClickedEvent();

        // What a click or submit on an interactable, active button does.
        public void Press()
        {
            if (Usable)
            {
                onClick.Invoke();
            }
        }

        /// <summary>
        /// Any pointer button presses the button here, while Unity's Button reacts only to the left
        /// button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => Press();

        public void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        ToggleEvent changed;

        public ToggleEvent onValueChanged => Owned(ref changed);

        protected override void ResetCopiedFields() => changed = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Any pointer button flips the toggle here, while Unity's Toggle reacts only to the left
        /// button, and this stub has no toggle group.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Usable)
            {
                isOn = !isOn;
            }
        }

        public void OnSubmit(BaseEventData eventData) => OnPointerClick(null);
    }

    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float current;
        SliderEvent changed;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        public SliderEvent onValueChanged => Owned(ref changed);

        protected override void ResetCopiedFields() => changed = new SliderEvent();

        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        // A press or drag on a horizontal slider moves its value to the pointer's place across its rect.
        public void OnPointerDown(PointerEventData eventData) => OnDrag(eventData);

        /// <summary>
        /// The value always runs left to right across the slider's own rect, while Unity's Slider
        /// follows its direction and whole-number settings and measures against its fill or handle
        /// area.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (Usable && transform is RectTransform r && r.rect.width > 0)
            {
                float u = (r.InverseTransformPoint(eventData.position).x - r.rect.x) / r.rect.width;
                value = Mathf.Lerp(minValue, maxValue, u);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData(string text) => this.text = text;

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        int current;
        DropdownEvent changed;
        List<OptionData> list;

        public DropdownEvent onValueChanged => Owned(ref changed);

        public List<OptionData> options => Owned(ref list);

        protected override void ResetCopiedFields()
        {
            changed = new DropdownEvent();
            list = list?.Select(o => new OptionData(o.text)).ToList() ?? new List<OptionData>();
        }

        public int value
        {
            get => current;
            set
            {
                int v = Math.Max(0, Math.Min(value, options.Count - 1));
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }

        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData(t)));

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
        }
    }

    /// <summary>
    /// The stub is empty, so nothing scrolls, while Unity's ScrollRect moves its content on drag
    /// and scroll.
    /// </summary>
    public class ScrollRect : UIBehaviour { }
}
