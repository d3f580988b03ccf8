/*
 * Holds inspector references to settings and cancel buttons and to camera, location and microphone
 * permission objects, with no logic.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AndroidPermissionSettings : MonoBehaviour
{
    [SerializeField]
    Button settingsButton;
    [SerializeField]
    Button cancelButton;
    [SerializeField]
    GameObject cameraPermission;
    [SerializeField]
    GameObject locationPermission;
    [SerializeField]
    GameObject micPermission;
}
