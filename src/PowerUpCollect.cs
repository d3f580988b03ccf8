/*
 * Shows progress as an image fill clamped to the range 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpCollect : MonoBehaviour
{
    [SerializeField] Image fillImage;

    public void UpdateFill(float value)
    {
        fillImage.fillAmount = Mathf.Clamp01(value);
    }
}
