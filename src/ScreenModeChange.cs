/*
 * A toggle like the cockpit button that also follows control changes. When the user cannot
 * control, it forces isOn off, raises onChange and disables the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScreenModeChange : MonoBehaviour
{
    public static bool isOn = true;
    [SerializeField] Sprite imageOn;
    [SerializeField] Sprite imageOff;

    bool isSelected;

    public static event Action<bool> onChange = delegate { };

    Image sourceImage;
    void Start()
    {
        sourceImage = GetComponent<Image>();
        GetComponent<Button>().onClick.AddListener(OnClicked);
        SmartfoxManager.onControlChanged += ControlChanged;
        // Called once with 0 so the current control state applies before any change event arrives.
        ControlChanged(0);
    }


    void OnEnable()
    {
        sourceImage = GetComponent<Image>();
        UpdateImages();
    }

    private void OnDestroy()
    {
        SmartfoxManager.onControlChanged -= ControlChanged;
    }

    public void ControlChanged(int userControl)
    {
        if(!DroneSettings.canControl)
        {
            isOn = false;
            UpdateImages();
            // Fires on every control change while control is absent, even if isOn was already
            // false.
            onChange(isOn);
        }

        // Interactable tracks canControl, so regaining control re-enables clicks but leaves isOn
        // off until clicked.
        GetComponent<Button>().interactable = DroneSettings.canControl;
    }

    public void OnClicked()
    {
        if(!DroneSettings.isObserver)
        {
            SoundManager.instance.PlayButtonClick();
            isOn = !isOn;
            UpdateImages();
            onChange(isOn);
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
