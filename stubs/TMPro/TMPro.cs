// Stand-in for TextMesh Pro (namespace TMPro): text components, input field and dropdown that keep their text and raise their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        string content = "";
        OnChangeEvent changed;

        public OnChangeEvent onValueChanged => Owned(ref changed);

        protected override void ResetCopiedFields() => changed = new OnChangeEvent();

        public string text
        {
            get => content;
            set
            {
                value ??= "";
                if (content != value)
                {
                    content = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void ActivateInputField() => Select();
    }

    public class TMP_Dropdown : Selectable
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
}
