/*
 * Each click flips the shared isEnable flag and raises SetDeviceCamera with the new value. The
 * empty delegate lets it fire unsubscribed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DeviceCameraSwitchButton : MonoBehaviour
{
    public static event Action<bool> SetDeviceCamera = delegate { };
    public static bool isEnable;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClicked);
    }

    public void OnClicked()
    {
        isEnable = !isEnable;
        SetDeviceCamera(isEnable);
    }
}
