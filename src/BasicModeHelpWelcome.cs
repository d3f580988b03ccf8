/*
 * Holds references to a background image and to mobile and XR sprites; its Awake and Update bodies
 * are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicModeHelpWelcome : MonoBehaviour
{
    [SerializeField]
    Image bg;
    [SerializeField]
    Sprite mobileSprite;
    [SerializeField]
    Sprite xrSprite;
    void Awake()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
