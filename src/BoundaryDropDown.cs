/*
 * Wraps a UI Dropdown so that OnValueChanged is raised only for changes that follow a pointer-down
 * or submit on the control, while Value, SetValue and SetList change it from code. Awake wires the
 * dropdown listener and the EventTrigger entries together. The other members look the Dropdown up
 * lazily, so they work even before Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;


public class BoundaryDropDown : MonoBehaviour
{
    Dropdown dropdown;
    public int Value
    {
        get
        {
            if(dropdown==null)
            {
                dropdown = GetComponent<Dropdown>();
            }
            return dropdown.value;
        }

        set
        {
            if (dropdown == null)
            {
                dropdown = GetComponent<Dropdown>();
            }
            dropdown.value = value;
        }
    }
    public event System.Action OnValueChanged = () => { };

    /// <summary>
    /// Set by OnClicked and cleared only by OnUpdate, so a click that leaves the value unchanged
    /// stays pending and the next value change, even one made from code, raises the event.
    /// </summary>
    bool isClicked = false;

    private void Awake()
    {
        dropdown = GetComponent<Dropdown>();
        dropdown.onValueChanged.AddListener(OnUpdate);
        EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
        trigger.triggers.Add(Util.CreateEntry(EventTriggerType.PointerDown, OnClicked));
        trigger.triggers.Add(Util.CreateEntry(EventTriggerType.Submit, OnClicked));
    }

    public void OnClicked()
    {
        isClicked = true;
    }
    public void OnUpdate(int val)
    {
        if (isClicked)
        {
            isClicked = false;
            OnValueChanged();
        }
    }

    public void SetValue(int val)
    {
        if (dropdown == null)
        {
            dropdown = GetComponent<Dropdown>();
        }
        dropdown.value = val;
    }

    public void SetList(List<string> list)
    {
        if (dropdown == null)
        {
            dropdown = GetComponent<Dropdown>();
        }
        dropdown.ClearOptions();
        dropdown.AddOptions(list);
    }
}
