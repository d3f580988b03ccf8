/*
 * Displays one place entry in the marker menu with three sprites: highlight while the button has
 * UI focus, select while it is the active place, and normal otherwise. Focus wins: while focused,
 * SetPlaceSelected only stores isActive, and OnDeselect applies it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ARMarkerMenuItem : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    Text placeName;
    [SerializeField]
    Text placeNo;
    [SerializeField]
    Image buttonImage;
    [SerializeField]
    Sprite normalSprite;
    [SerializeField]
    Sprite selectSprite;

    [SerializeField]
    Sprite highLightSprite;
    bool isActive = false;

    bool isSelected = false;

    public void SetPlace(string no, string pname)
    {
        placeName.text = pname;
        placeNo.text = no;
    }

    public void SetPlaceSelected(bool enable)
    {
        isActive = enable;
            UpdateImages();
    }

    void UpdateImages()
    {
        // Keeps the highlight sprite set in OnSelect until focus leaves.
        if (isSelected) return;

        if (isActive)
        {
            buttonImage.sprite = selectSprite;
        }
        else
        {
            buttonImage.sprite = normalSprite;
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        isSelected = false;
        UpdateImages();
    }

    public void OnSelect(BaseEventData eventData)
    {
        isSelected = true;
        buttonImage.sprite = highLightSprite;
    }
}
