/*
 * A toggle button for the cockpit view. Clicks from non-observers flip the static isOn, swap the
 * sprite and raise onCockpitChange with the new value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CockpitChangeButton : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares and shows one state.
    /// </summary>
    public static bool isOn = true;
    [SerializeField] Sprite imageOn;
    [SerializeField] Sprite imageOff;

    bool isSelected;

    public static event Action<bool> onCockpitChange = delegate { };
    Image sourceImage;
    void Start()
    {
        sourceImage = GetComponent<Image>();
        GetComponent<Button>().onClick.AddListener(OnClicked);
    }
    void OnEnable()
    {
        // OnEnable runs before Start on first enable, so it fetches the Image itself. Re-enabling
        // also repaints the sprite after isOn has changed elsewhere.
        sourceImage = GetComponent<Image>();
        UpdateImages();
    }

    public void OnClicked()
    {
        if(!DroneSettings.isObserver)
        {
            SoundManager.instance.PlayButtonClick();
            isOn = !isOn;
            UpdateImages();
            onCockpitChange(isOn);
        }

    }

    private void UpdateImages()
    {
        if (isOn)
        {
            sourceImage.sprite = imageOn;
        }
        else
        {
            sourceImage.sprite = imageOff;
        }
    }
}
