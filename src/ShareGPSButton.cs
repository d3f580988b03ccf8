/*
 * Toggles whether the user's location is shared and tints the icon to show it. The flag lives in
 * DroneSettings.isShareLocation and is stored in PlayerPrefs under "location" as 1 or 0,
 * defaulting to off; the tint combines share state with UI focus into four colors.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShareGPSButton : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    Image iconImage;

    [SerializeField]
    Color normalColor = Color.white;

    [SerializeField]
    Color selectedColor = Color.white;

    [SerializeField]
    Color highlightColor = Color.white;

    [SerializeField]
    Color highlightSelectColor = Color.white;

    bool isHighLight;
    void Start()
    {
        DroneSettings.isShareLocation = PlayerPrefs.GetInt("location", 0) == 1;
        UpdateImageColor();
    }

    public void OnShateGPSClicked()
    {
        // Flip first so both the color and the saved value use the new state; Save writes it at
        // once.
        DroneSettings.isShareLocation = !DroneSettings.isShareLocation;
        UpdateImageColor();
        PlayerPrefs.SetInt("location", DroneSettings.isShareLocation ? 1 : 0);
        PlayerPrefs.Save();
    }

    void UpdateImageColor()
    {
        if (DroneSettings.isShareLocation)
        {
            iconImage.color = isHighLight ? highlightSelectColor : selectedColor;
        }
        else
        {
            iconImage.color = isHighLight ? highlightColor : normalColor;
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        isHighLight = true;
        UpdateImageColor();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        isHighLight = false;
        UpdateImageColor();
    }
}
