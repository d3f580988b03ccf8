// The chat panel host. When the sign-in's appointment carries a Sendbird channel, it connects as the session's Sendbird user
// and opens that group channel in its panel (the loading indicator shows meanwhile), then reads back the earlier messages;
// without a channel the panel stays hidden.
using Sendbird.Chat;
using UnityEngine;

public class ChatManager : MonoBehaviour
{
    public static ChatManager Instance;
    [SerializeField] GameObject loading;
    [SerializeField] GroupChannelControl channelControl;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (string.IsNullOrEmpty(DroneSettings.sendbird_channel))
        {
            gameObject.SetActive(false);
            return;
        }
        channelControl.InitializeState();
        SendbirdChat.Connect(DroneSettings.sendbird_user_id, (user, error) => SbGroupChannel.GetChannel(DroneSettings.sendbird_channel, (channel, channelError) =>
        {
            loading.SetActive(false);
            channelControl.OpenState(channel);
            if (channel != null)
            {
                channelControl.StartCoroutine("CheckPrevMessages");
            }
        }));
    }

    public void EnableLoading()
    {
        loading.SetActive(true);
    }
}
