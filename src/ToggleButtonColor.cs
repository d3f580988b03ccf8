/*
 * Shows an on/off button by tinting a background Image and a separate icon Image with inspector
 * colors, swapping only between a normal and a selected sprite. Selection follows Select and
 * PointerEnter and clears on Deselect and PointerExit. These triggers are added only when the user
 * is not an observer. Each change of isOn, selection or enabled state reruns UpdateImages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToggleButtonColor : MonoBehaviour
{
    private bool isSelected;
    private Image image;
    [SerializeField] private Image iconImage;

    [SerializeField] private Color normalColor = new Color32(0, 67, 101, 255);
    [SerializeField] private Color selectedColor = new Color32(237, 186, 45, 255);
    [SerializeField] private Color disabledColor = new Color32(26, 129, 172, 255);

    /// <summary>
    /// With these defaults bgOnColor equals normalColor, so an unselected on button differs from an
    /// off one only by its icon color.
    /// </summary>
    [SerializeField] private Color bgOnColor = new Color32(0, 67, 101, 255);
    [SerializeField] private Color iconOnColor = new Color32(255, 255, 255, 255);
    [SerializeField] private Color iconNormalColor = new Color32(24, 202, 240, 255);
    [SerializeField] private Color iconSelectedColor = new Color32(254, 207, 80, 255);
    [SerializeField] private Color icondisabledColor = new Color32(15, 107, 145, 255);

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

    [SerializeField] private Sprite normalSprite;
    [SerializeField] private Sprite selectedSprite;

    void Awake()
    {
        Load();

        if (!DroneSettings.isObserver)
        {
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

            trigger.triggers.Add(
                CreateEntry(EventTriggerType.PointerEnter, OnSelected)
            );
        }
    }

    private void Load()
    {
        if (image == null)
            image = GetComponent<Image>();
        if (button == null)
            button = GetComponent<Button>();
    }

    public void SetEnable(bool val)
    { 
        Load();

        button.interactable = val;

        UpdateImages();
    }

    EventTrigger.Entry CreateEntry(EventTriggerType type, UnityEngine.Events.UnityAction call)
    {
        EventTrigger.Entry ret =
            new EventTrigger.Entry() { eventID = type };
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
        // Called here too, because setting isOn can run before Awake has fetched the components.
        Load();

        // The disabled look takes priority: neither isOn nor selection changes it.
        if (button.interactable)
        {
            // A selected button keeps the selected background in both states; only the icon shows
            // on (iconOnColor) or off (iconSelectedColor).
            if (isSelected)
            {
                image.sprite = selectedSprite;
                image.color = selectedColor;
                iconImage.color = _isOn ? iconOnColor : iconSelectedColor;
            }
            else
            {
                image.sprite = normalSprite;
                image.color = _isOn ? bgOnColor : normalColor;
                iconImage.color = _isOn ? iconOnColor : iconNormalColor;
            }
        }
        else
        {
            image.sprite = normalSprite;
            image.color = disabledColor;
            iconImage.color = icondisabledColor;
        }
    }

    public void AnimateBlink()
    {
        StartCoroutine(Blink());
    }

    /// <summary>
    /// Forces the on look for one second, then sets isOn false regardless of its earlier value.
    /// </summary>
    IEnumerator Blink()
    {
        isOn = true;
        yield return new WaitForSeconds(1);
        isOn = false;
    }
}
