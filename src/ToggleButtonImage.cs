/*
 * Shows one of two sprites on the sibling Image according to isOn. The Image is fetched in Awake,
 * so isOn must not be set before Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButtonImage : MonoBehaviour
{
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Sprite offSprite;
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

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    void UpdateImages()
    {
        image.sprite = _isOn ? onSprite : offSprite;
    }
}
