/*
 * Swaps an Image between a normal and an active sprite; the Image is fetched in Start, so
 * TabActive needs Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabIcon : MonoBehaviour
{
    [SerializeField] private Sprite normalSprite;
    [SerializeField] private Sprite activeSprite;
    
    private Image image;

    private void Start()
    {
        image = GetComponent<Image>();
    }

    public void TabActive(bool active)
    {
        Debug.Log("TabIcon updated");
        if (active)
            image.sprite = activeSprite;
        else 
            image.sprite = normalSprite;
    }
}
