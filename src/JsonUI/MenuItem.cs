// One item of the JSON menu; raises OnItemUpdated when the user changes it.
using System;
using UnityEngine;

namespace JsonUI
{
    public class MenuItem : MonoBehaviour
    {
        public MenuItemType type;
        public string key;
        public event Action<MenuItem> OnItemUpdated = item => { };

        protected void ItemUpdated()
        {
            OnItemUpdated(this);
        }
    }
}
