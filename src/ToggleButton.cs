/*
 * Renders an on/off button whose sprites are loaded by address through Addressables: on, off,
 * their selected variants and a disabled sprite. Awake adds an EventTrigger, so Select marks the
 * button selected and Deselect or PointerExit clears that. Each change of isOn or of selection
 * reruns UpdateImages. The on and off sprites redraw the button as their loads complete, while the
 * selected variants only appear on the next state change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    private bool isSelected;
    private Image image;

    private bool _isOn;
    public bool isOn
    {
        get
        {
            return _isOn; 
        }
        set
        {
            _isOn = value;
            UpdateImages();
        }
    }
    private Button button;

    private Sprite onSprite;
    private Sprite offSprite;
    private Sprite onSelectedSprite;
    private Sprite offSlectedSprite;
    private Sprite disabledSprite;

    void Awake()
    {
        image = GetComponent<Image>();   
        button = GetComponent<Button>();
        EventTrigger trigger = gameObject.AddComponent<EventTrigger>();
        trigger.triggers.Add(
        CreateEntry(EventTriggerType.Select, OnSelected)
        );

        trigger.triggers.Add(
            CreateEntry(EventTriggerType.Deselect, OnDeselected)
        );

        trigger.triggers.Add(
            CreateEntry(EventTriggerType.PointerExit, OnDeselected)
        );
    }

    public void LoadFromAddresables(string offKey, string onKey, string offSelectKey, string onSelectKey)
    {
        Addressables.LoadAssetAsync<Sprite>(onKey).Completed += (obj) => { onSprite = obj.Result; UpdateImages(); };
        Addressables.LoadAssetAsync<Sprite>(offKey).Completed += (obj) => { offSprite = obj.Result; UpdateImages(); };

        Addressables.LoadAssetAsync<Sprite>(onSelectKey).Completed += (obj) => onSelectedSprite = obj.Result;
        Addressables.LoadAssetAsync<Sprite>(offSelectKey).Completed += (obj) => offSlectedSprite = obj.Result;
    }

    public void LoadDisableSprite(string disableKey, bool enable)
    {
        // The requested enabled state is applied only once the disabled sprite has arrived.
        Addressables.LoadAssetAsync<Sprite>(disableKey).Completed += (obj) => { disabledSprite = obj.Result; SetEnable(enable); };
    }

    public void SetEnable(bool val)
    {
        // Components are fetched here as well, because this can be called before Awake has run.
        if (image == null)
            image = GetComponent<Image>();
        if (button == null)
            button = GetComponent<Button>();

        button.interactable = val;

        if (val)
            UpdateImages();
        else
            image.sprite = disabledSprite;
    }

    EventTrigger.Entry CreateEntry(EventTriggerType type, UnityEngine.Events.UnityAction call)
    { 
        EventTrigger.Entry ret = 
            new EventTrigger.Entry() { eventID = type };
        // Wraps the parameterless action and drops the event data.
        ret.callback.AddListener(data => call());
        return ret; 
    }

    void OnSelected()  
    {
        isSelected = true;
        UpdateImages();
    }

    void OnDeselected()
    {
        isSelected = false;
        UpdateImages();
    }

    void UpdateImages()
    {
        // While the button is not interactable, the sprite stays as SetEnable left it, so state
        // changes do not overwrite the disabled look.
        if (button.interactable)
        {
            if (isSelected)
            {
                image.sprite = _isOn ? onSelectedSprite : offSlectedSprite;
            }
            else
            {
                image.sprite = _isOn ? onSprite : offSprite;
            }
        }
    }

    public void AnimateBlink()
    {
        StartCoroutine(Blink());
    }

    /// <summary>
    /// Shows the on state for one second, then switches off, whatever isOn was before.
    /// </summary>
    IEnumerator Blink() 
    {
        isOn = true;
        yield return new WaitForSeconds(1);
        isOn = false;
    }
}
