/*
 * Shows the attached Image only if a gamepad is present when Start runs.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class GamePadIcon : MonoBehaviour
{
    private void Start()
    {
        // The check runs once, so a gamepad connected or removed later does not change the icon.
        GetComponent<Image>().enabled = (Gamepad.current != null);
    }
}
