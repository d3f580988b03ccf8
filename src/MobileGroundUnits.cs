/*
 * Declares a static location event, prefilled with a no-op handler so it can be raised with no
 * subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MobileGroundUnits : MonoBehaviour
{
    [SerializeField]
    Image gpsImage;

    bool isOn;


    public static event Action<double, double, float> locationData = (a, b, c) => { };

}
