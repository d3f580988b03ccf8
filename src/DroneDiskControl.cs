/*
 * Keeps the joystick image in step with DroneSettings.userControl and canControl. It refreshes on
 * every enable and whenever SmartfoxManager reports a control change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DroneDiskControl : MonoBehaviour
{
    [SerializeField]
    private Image joyStickControlImage, joyStickImage;
    [SerializeField]
    private Sprite leftSprite, rightSprite;
    private void Start()
    {
        SmartfoxManager.onControlChanged += OnControlChanged;
    }
    private void OnDestroy()
    {
        SmartfoxManager.onControlChanged -= OnControlChanged;
    }

    private void OnEnable()
    {
        // OnEnable runs before the first Start, so this sync does not depend on the event
        // subscription.
        OnControlChanged(DroneSettings.userControl);
    }
    void OnControlChanged(int userControl)
    {
        // Only 0 selects the left sprite. Any other value, including -1, selects the right sprite,
        // and -1 also tints it red.
        if (userControl == 0)
        {
            joyStickImage.sprite = leftSprite;
        }
        else
        {
            joyStickImage.sprite = rightSprite;
        }

        if (userControl == -1)
        {
            joyStickImage.color = Color.red;
        }
        else
        {
            joyStickImage.color = Color.white;
        }

        // Reads canControl from DroneSettings rather than from the argument. When it is false, the
        // control image stops receiving pointer raycasts.
        if (DroneSettings.canControl)
        {
            joyStickControlImage.raycastTarget = true;
        }
        else
        {
            joyStickControlImage.raycastTarget = false;
        }
    }
}
