/*
 * A slider that starts at the shared vibration strength, 2 by default, and writes each change back
 * to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VibrationSettings : MonoBehaviour
{
    public static float vibrationStrenth = 2f;

    [SerializeField] Slider slider;

    void Start()
    {
        slider.value = vibrationStrenth;
        slider.onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(float value)
    {
        vibrationStrenth = value;
    }
}
