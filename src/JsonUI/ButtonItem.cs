// A JSON menu button: each click flips isClicked and reports the item.
using UnityEngine;
using UnityEngine.UI;

namespace JsonUI
{
    public class ButtonItem : MenuItem
    {
        [SerializeField] Button button;
        [SerializeField] TMPro.TMP_Text title;
        public bool isClicked;

        public void Load(string text)
        {
            title.text = text;
            button.onClick.AddListener(OnClick);
        }

        void OnClick()
        {
            isClicked = !isClicked;
            ItemUpdated();
        }
    }
}
