// The message list of a group channel panel; shown while the channel is open.
using UnityEngine;

public class GroupMessageListScrollView : MonoBehaviour
{
    public void Initialize(GroupChannelControl control)
    {
        gameObject.SetActive(false);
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
