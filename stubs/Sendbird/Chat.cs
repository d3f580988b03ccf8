// Stand-in for the Sendbird Chat SDK (Sendbird.Chat): no Sendbird server here, so a small in-memory replacement keeps each
// group channel's messages for the run; sending stores a message, and the previous-message query reads them back, newest
// page first.
using System;
using System.Collections.Generic;

namespace Sendbird.Chat
{
    public delegate void SbErrorHandler(SbError error);

    public delegate void SbGetMessagesHandler(IReadOnlyList<SbBaseMessage> messages, SbError error);

    public delegate void SbUserMessageHandler(SbUserMessage message, SbError error);

    public delegate void SbUserHandler(SbUser user, SbError error);

    public delegate void SbGroupChannelHandler(SbGroupChannel channel, SbError error);

    public class SbError
    {
        public SbError(string message)
        {
            ErrorMessage = message;
        }

        public string ErrorMessage { get; }
    }

    public class SbUser
    {
        public string UserId { get; internal set; }
    }

    public static class SendbirdChat
    {
        internal static SbUser CurrentUser;

        public static void Connect(string userId, SbUserHandler handler)
        {
            CurrentUser = string.IsNullOrEmpty(userId) ? null : new SbUser { UserId = userId };
            handler?.Invoke(CurrentUser, CurrentUser == null ? new SbError("No user id") : null);
        }
    }

    public class SbBaseMessage
    {
        public string Message { get; internal set; }
        public SbUser Sender { get; internal set; }
    }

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
        readonly List<SbBaseMessage> messages;
        readonly SbPreviousMessageListQueryParams queryParams;
        int end;

        internal SbPreviousMessageListQuery(List<SbBaseMessage> channelMessages, SbPreviousMessageListQueryParams p)
        {
            messages = channelMessages;
            queryParams = p;
            end = messages.Count;
        }

        // The page before the last one read: up to Limit messages, oldest first unless Reverse.
        public void LoadNextPage(SbGetMessagesHandler handler)
        {
            int start = Math.Max(0, end - queryParams.Limit);
            List<SbBaseMessage> page = messages.GetRange(start, end - start);
            end = start;
            if (queryParams.Reverse)
            {
                page.Reverse();
            }
            handler?.Invoke(page, null);
        }
    }

    public class SbGroupChannel
    {
        static readonly Dictionary<string, SbGroupChannel> channels = new Dictionary<string, SbGroupChannel>();
        readonly List<SbBaseMessage> messages = new List<SbBaseMessage>();

        // The channel of this url for the connected user; an error before Connect.
        public static void GetChannel(string url, SbGroupChannelHandler handler)
        {
            if (SendbirdChat.CurrentUser == null)
            {
                handler?.Invoke(null, new SbError("Not connected"));
                return;
            }
            // An unknown url makes a new empty channel in this stub; the Sendbird service answers
            // with an error for a channel url that does not exist.
            if (!channels.TryGetValue(url, out SbGroupChannel channel))
            {
                channel = channels[url] = new SbGroupChannel();
            }
            handler?.Invoke(channel, null);
        }

        /// <summary>
        /// Nothing is marked in this stub and the handler gets no error; Sendbird marks the
        /// channel's messages as read for the current user on its server.
        /// </summary>
        public void MarkAsRead(SbErrorHandler handler) => handler?.Invoke(null);

        public void SendUserMessage(SbUserMessageCreateParams messageParams, SbUserMessageHandler handler)
        {
            var message = new SbUserMessage { Message = messageParams.Message, Sender = SendbirdChat.CurrentUser };
            messages.Add(message);
            handler?.Invoke(message, null);
        }

        public SbPreviousMessageListQuery CreatePreviousMessageListQuery(SbPreviousMessageListQueryParams queryParams) =>
            new SbPreviousMessageListQuery(messages, queryParams);
    }
}
