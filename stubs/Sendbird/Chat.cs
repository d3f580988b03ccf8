// Stand-in for the Sendbird Chat SDK (Sendbird.Chat): no server is reachable, so every request is refused with an error.
using System.Collections.Generic;

namespace Sendbird.Chat
{
    public delegate void SbErrorHandler(SbError error);

    public delegate void SbGetMessagesHandler(IReadOnlyList<SbBaseMessage> messages, SbError error);

    public delegate void SbUserMessageHandler(SbUserMessage message, SbError error);

    public class SbError
    {
        public SbError(string message)
        {
            ErrorMessage = message;
        }

        public string ErrorMessage { get; }
    }

    public class SbBaseMessage { }

    public class SbUserMessage : SbBaseMessage { }

    public class SbUserMessageCreateParams
    {
        public string Message { get; set; }
    }

    public class SbPreviousMessageListQueryParams
    {
        public bool Reverse { get; set; }
        public int Limit { get; set; }
    }

    public class SbPreviousMessageListQuery
    {
        public void LoadNextPage(SbGetMessagesHandler handler) => handler?.Invoke(new List<SbBaseMessage>(), SbGroupChannel.Offline());
    }

    public class SbGroupChannel
    {
        internal static SbError Offline() => new SbError("No Sendbird server in this build");

        public void MarkAsRead(SbErrorHandler handler) => handler?.Invoke(Offline());

        public void SendUserMessage(SbUserMessageCreateParams messageParams, SbUserMessageHandler handler) => handler?.Invoke(null, Offline());

        public SbPreviousMessageListQuery CreatePreviousMessageListQuery(SbPreviousMessageListQueryParams queryParams) => new SbPreviousMessageListQuery();
    }
}
