/*
 * Forwards each slider change to the static DistanceChanged event, whose empty default handler
 * lets it fire with no subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StereoSeparateController : MonoBehaviour
{
    public static event Action<float> DistanceChanged = delegate { };

    [SerializeField] Slider slider;

    void Start()
    {
        slider.onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(float value)
    {
        DistanceChanged(value);
    }
}
