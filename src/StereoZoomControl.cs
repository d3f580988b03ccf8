/*
 * Shows the stored zoom on the slider, then clamps each change to 0..1, stores it in DroneSettings
 * and raises ZoomChanged with it. The listener is added after the start value is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StereoZoomControl : MonoBehaviour
{
    public static event Action<float> ZoomChanged = delegate { };

    [SerializeField] Slider slider;

    void Start()
    {
        slider.value = DroneSettings.FPZoomLevel;
        slider.onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(float value)
    {
        DroneSettings.FPZoomLevel = Mathf.Clamp01(value);
        ZoomChanged(DroneSettings.FPZoomLevel);
    }
}
