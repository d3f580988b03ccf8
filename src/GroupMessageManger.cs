// Sends the messages of the open group channel and tells the list of each one sent.
using System;
using Sendbird.Chat;

public class GroupMessageManger
{
    SbGroupChannel channel;

    public bool InitDone { get; private set; }

    public event Action<SbUserMessage> MessageAdded = delegate { };

    public void OnOpenState(SbGroupChannel groupChannel)
    {
        channel = groupChannel;
        InitDone = true;
    }

    public void OnCloseState()
    {
        channel = null;
        InitDone = false;
    }

    public void SendMessage(string text, Action onSent)
    {
        channel?.SendUserMessage(new SbUserMessageCreateParams { Message = text }, (message, error) =>
        {
            if (error == null)
            {
                MessageAdded(message);
                onSent();
            }
        });
    }
}
