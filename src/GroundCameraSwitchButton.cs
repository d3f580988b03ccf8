// Toggles the ground camera view; the state is read through isEnable.
using System;
using UnityEngine;
using UnityEngine.UI;

public class GroundCameraSwitchButton : MonoBehaviour
{
    public static event Action<bool> SetGroundCamera = enable => { };
    public static bool isEnable;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        isEnable = !isEnable;
        SetGroundCamera(isEnable);
    }
}
