/*
 * Each call to OnMapMaximize toggles the map panel between 444×250 and double size, 888×500, and
 * swaps the button sprite to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class CockpitMap : MonoBehaviour
{
    bool isMaximized;
    [SerializeField] private Image buttonImage;
    [SerializeField] private Sprite imageOn;
    [SerializeField] private Sprite imageOff;
    RectTransform trans;
    void Start()
    {
        // trans is only assigned here, so OnMapMaximize must not run before Start.
        trans = GetComponent<RectTransform>();
    }
    public void OnMapMaximize()
    {
        isMaximized = !isMaximized;
        if (isMaximized)
        {
            buttonImage.sprite = imageOff;
            trans.sizeDelta = new Vector2(444f,250f)*2;
        }
        else
        {
            buttonImage.sprite = imageOn;
            trans.sizeDelta = new Vector2(444f, 250f);
        }
    }
}
