// Stand-in for Dissonance Voice Chat (Dissonance): the comms component, channels and player state; no audio device.
using System;
using System.Collections.Generic;
using Dissonance.Audio.Codecs;
using Dissonance.Audio.Playback;
using Dissonance.Networking;
using UnityEngine;

namespace Dissonance
{
    public enum ChannelPriority
    {
        Default
    }

    public enum ChannelType
    {
        Player,
        Room
    }

    public struct PlaybackOptions
    {
        public readonly bool IsPositional;
        public readonly float AmplitudeMultiplier;
        public readonly ChannelPriority Priority;

        public PlaybackOptions(bool isPositional, float amplitudeMultiplier, ChannelPriority priority)
        {
            IsPositional = isPositional;
            AmplitudeMultiplier = amplitudeMultiplier;
            Priority = priority;
        }
    }

    public sealed class RoomName
    {
        public RoomName(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public sealed class ChannelProperties { }

    public sealed class Rooms { }

    public sealed class PlayerChannels { }

    public sealed class RoomChannels
    {
        public event Action<RoomName, ChannelProperties> OpenedChannel;
        public event Action<RoomName, ChannelProperties> ClosedChannel;

        internal void Open(RoomName room) => OpenedChannel?.Invoke(room, new ChannelProperties());

        internal void Close(RoomName room) => ClosedChannel?.Invoke(room, new ChannelProperties());
    }

    public class VoicePlayerState
    {
        public bool IsSpeaking { get; internal set; }
        public float Amplitude { get; internal set; }
    }

    public class DissonanceComms : MonoBehaviour
    {
        public GameObject PlaybackPrefab;
        readonly Dictionary<string, VoicePlayerState> players = new Dictionary<string, VoicePlayerState>();
        readonly Dictionary<string, VoicePlayback> playbacks = new Dictionary<string, VoicePlayback>();
        readonly RoomChannels roomChannels = new RoomChannels();
        readonly RoomName globalRoom = new RoomName("Global");
        ICommsNetwork network;

        public string LocalPlayerName { get; set; }

        void Start()
        {
            LocalPlayerName ??= Guid.NewGuid().ToString();
            players[LocalPlayerName] = new VoicePlayerState();
            network = GetComponent<ICommsNetwork>();
            if (network == null)
            {
                return;
            }
            network.PlayerJoined += OnPlayerJoined;
            network.PlayerLeft += OnPlayerLeft;
            network.PlayerStartedSpeaking += name => SetSpeaking(name, true);
            network.PlayerStoppedSpeaking += name => SetSpeaking(name, false);
            network.VoicePacketReceived += packet => { };
            network.Initialize(LocalPlayerName, new Rooms(), new PlayerChannels(), roomChannels, new CodecSettings(Codec.Opus, 960, 48000));
        }

        public VoicePlayerState FindPlayer(string playerName)
        {
            players.TryGetValue(playerName, out var state);
            return state;
        }

        public void Transmit(ArraySegment<byte> encodedFrame)
        {
            var local = players[LocalPlayerName];
            if (!local.IsSpeaking)
            {
                local.IsSpeaking = true;
                roomChannels.Open(globalRoom);
            }
            network?.SendVoice(encodedFrame);
        }

        public void StopTransmitting()
        {
            var local = players[LocalPlayerName];
            if (local.IsSpeaking)
            {
                local.IsSpeaking = false;
                roomChannels.Close(globalRoom);
            }
        }

        void SetSpeaking(string playerName, bool speaking)
        {
            if (players.TryGetValue(playerName, out var state))
            {
                state.IsSpeaking = speaking;
            }
        }

        void OnPlayerJoined(string playerName, CodecSettings codec, Vector3 position)
        {
            if (players.ContainsKey(playerName))
            {
                return;
            }
            players[playerName] = new VoicePlayerState();
            if (PlaybackPrefab == null)
            {
                return;
            }
            var go = Instantiate(PlaybackPrefab, transform);
            var playback = go.GetComponent<VoicePlayback>() ?? go.AddComponent<VoicePlayback>();
            playback.PlayerName = playerName;
            go.transform.localPosition = position;
            playbacks[playerName] = playback;
        }

        void OnPlayerLeft(string playerName)
        {
            players.Remove(playerName);
            if (playbacks.Remove(playerName, out var playback))
            {
                Destroy(playback.gameObject);
            }
        }
    }
}
