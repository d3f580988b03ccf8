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

    // The same control as uGUI's Dropdown here: options, a value kept within them, and its change event.
    public class TMP_Dropdown : Dropdown { }
}
