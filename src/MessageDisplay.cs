/*
 * Shows the current warning sent through the static WarningMessages.displayMessage event. A null
 * message hides the box. Otherwise the background sprite is chosen by message type and the text is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDisplay : MonoBehaviour
{
    [SerializeField]
    public Sprite green;
    [SerializeField]
    public Sprite red;
    [SerializeField]
    public Sprite yellow;

    public Image bg;
    public GameObject box;
    public TMPro.TMP_Text boxText;

    // Start is called before the first frame update
    void Start()
    {
        WarningMessages.displayMessage += DisplayMessage;
    }

    private void OnDestroy()
    {
        WarningMessages.displayMessage -= DisplayMessage;
    }

    public void DisplayMessage(MessageData currentMessage)
    {
        // Null means there is nothing to show, so the box is hidden and the sprite and text keep
        // their last values.
        if (currentMessage == null)
        {
            box.SetActive(false);
            return;
        }

        // A type other than green, yellow or red keeps the previous background sprite.
        if (currentMessage.type == MessageBoxType.GREEN)
        {
            bg.sprite = green;
        }
        else if (currentMessage.type == MessageBoxType.YELLOW)
        {
            bg.sprite = yellow;
        }
        else if (currentMessage.type == MessageBoxType.RED)
        {
            bg.sprite = red;
        }

        boxText.text = currentMessage.message;
        box.SetActive(true);
    }
}
