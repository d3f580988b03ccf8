/*
 * Shows the SmartFox connection state as a colored image and a text label. Start subscribes to
 * connect and disconnect events, and OnDestroy removes them. The initial display comes from
 * whether a room is currently joined.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmartfoxConnectionMessage : MonoBehaviour
{
    [SerializeField]
    Image statusImage;
    [SerializeField]
    Text statusText;

    private void Start()
    {
        SmartfoxManager.onSFSDisconnect += OnSfsDissConnect;
        SmartfoxManager.onSFSConnect += OnSfsConnect;

        // Reading myRoom sets the correct state at once, so the display does not wait for the next
        // connection event.
        if (SmartfoxManager.instance.myRoom != null)
        {
            OnSfsConnect();
        }
        else
        {
            OnSfsDissConnect();
        }
    }
    private void OnDestroy()
    {
        SmartfoxManager.onSFSDisconnect -= OnSfsDissConnect;
        SmartfoxManager.onSFSConnect -= OnSfsConnect;
    }
    /// <summary>
    /// Disconnect shows red with "Reconnecting"; OnSfsConnect shows green with "connected".
    /// </summary>
    public void OnSfsDissConnect()
    {
        statusText.text = "Reconnecting";
        statusImage.color = Color.red;
    }
    public void OnSfsConnect()
    {
        statusText.text = "connected";
        statusImage.color = Color.green;
    }
}
