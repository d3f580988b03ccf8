// Stand-in for Dissonance Voice Chat (Dissonance.Networking): the network interface in the project's modified form.
using System;
using System.Collections.Generic;
using Dissonance.Audio.Codecs;
using UnityEngine;

namespace Dissonance.Networking
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connected
    }

    public enum NetworkMode
    {
        None,
        Client
    }

    public interface ICommsNetwork
    {
        ConnectionStatus Status { get; }
        NetworkMode Mode { get; }
        event Action<NetworkMode> ModeChanged;
        event Action<string, CodecSettings, Vector3> PlayerJoined;
        event Action<string> PlayerLeft;
        event Action<VoicePacket> VoicePacketReceived;
        event Action<TextMessage> TextPacketReceived;
        event Action<string> PlayerStartedSpeaking;
        event Action<string> PlayerStoppedSpeaking;
        event Action<RoomEvent> PlayerEnteredRoom;
        event Action<RoomEvent> PlayerExitedRoom;
        void Initialize(string playerName, Rooms rooms, PlayerChannels playerChannels, RoomChannels roomChannels, CodecSettings codecSettings);
        void SendVoice(ArraySegment<byte> data);
        void SendText(string data, ChannelType recipientType, string recipientId);
    }

    public interface ICommsNetworkState
    {
        string PlayerName { get; }
        Rooms Rooms { get; }
        PlayerChannels PlayerChannels { get; }
        RoomChannels RoomChannels { get; }
        CodecSettings CodecSettings { get; }
    }

    public struct RemoteChannel
    {
        public readonly string Target;
        public readonly ChannelType Type;
        public readonly PlaybackOptions Options;

        public RemoteChannel(string target, ChannelType type, PlaybackOptions options)
        {
            Target = target;
            Type = type;
            Options = options;
        }
    }

    public struct VoicePacket
    {
        public readonly string SenderPlayerId;
        public readonly ChannelPriority Priority;
        public readonly float AmplitudeMultiplier;
        public readonly bool Positional;
        public readonly ArraySegment<byte> EncodedAudioFrame;
        public readonly uint SequenceNumber;
        public readonly List<RemoteChannel> Channels;

        public VoicePacket(string senderPlayerId, ChannelPriority priority, float amplitudeMultiplier, bool positional, ArraySegment<byte> encodedAudioFrame, uint sequence, List<RemoteChannel> channels)
        {
            SenderPlayerId = senderPlayerId;
            Priority = priority;
            AmplitudeMultiplier = amplitudeMultiplier;
            Positional = positional;
            EncodedAudioFrame = encodedAudioFrame;
            SequenceNumber = sequence;
            Channels = channels;
        }
    }

    /// <summary>
    /// Empty here, whereas in Dissonance a text message carries its sender, recipient type,
    /// recipient and text.
    /// </summary>
    public struct TextMessage { }

    public struct RoomEvent { }
}
