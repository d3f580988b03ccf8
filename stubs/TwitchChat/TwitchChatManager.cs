// Stand-in for the Twitch chat client (TwitchChat): remembers the joined channels and never reaches a host.
using System.Collections.Generic;
using UnityEngine;

namespace TwitchChat
{
    public class TwitchChatManager : MonoBehaviour
    {
        readonly List<string> channels = new List<string>();

        public void JoinChannel(string channelName)
        {
            channels.Add(channelName);
            Debug.Log("Twitch chat: joined " + channelName + " (offline stand-in)");
        }

        public void LeaveChannel(string channelName)
        {
            channels.Remove(channelName);
            Debug.Log("Twitch chat: left " + channelName);
        }
    }
}
