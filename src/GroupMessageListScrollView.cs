// The message list of a group channel panel: shown while the channel is open, a line for each message sent in it.
using UnityEngine;
using UnityEngine.UI;

public class GroupMessageListScrollView : MonoBehaviour
{
    [SerializeField] Text messagesText;

    public void Initialize(GroupChannelControl control)
    {
        gameObject.SetActive(false);
        control.MessageManager.MessageAdded += message => messagesText.text += message.Sender?.UserId + ": " + message.Message + "\n";
    }

    public void OnOpenState()
    {
        gameObject.SetActive(true);
    }

    public void OnCloseState()
    {
        gameObject.SetActive(false);
    }
}
