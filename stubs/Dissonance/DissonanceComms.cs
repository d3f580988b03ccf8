// Stand-in for Dissonance Voice Chat (Dissonance): the comms component, channels and player state; no audio device: the player
// says what goes into the microphone, and what is played is printed.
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

    // The comms component: the player sets what is said into the microphone (on/off, a level); while on, one frame per codec
    // frame time goes to the network, which opens the global room channel first and gets one last frame after closing it.
    // A frame carries the level as a float. Received frames are played by the sender's playback object; joins, starts and
    // stops of remote speech are printed.
    public class DissonanceComms : MonoBehaviour
    {
        public GameObject PlaybackPrefab;
        readonly Dictionary<string, VoicePlayerState> players = new Dictionary<string, VoicePlayerState>();
        readonly Dictionary<string, VoicePlayback> playbacks = new Dictionary<string, VoicePlayback>();
        readonly Dictionary<string, int> played = new Dictionary<string, int>();
        readonly RoomChannels roomChannels = new RoomChannels();
        readonly RoomName globalRoom = new RoomName("Global");
        readonly CodecSettings codec = new CodecSettings(Codec.Opus, 960, 48000);
        ICommsNetwork network;
        float level;
        float captured;
        int sent;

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
            network.VoicePacketReceived += Play;
            network.Initialize(LocalPlayerName, new Rooms(), new PlayerChannels(), roomChannels, codec);
        }

        public VoicePlayerState FindPlayer(string playerName)
        {
            players.TryGetValue(playerName, out var state);
            return state;
        }

        // The microphone: speaking at a level from 0 to 1, or not.
        public void Speak(bool speaking, float speakLevel)
        {
            var local = players[LocalPlayerName];
            if (speaking)
            {
                level = local.Amplitude = speakLevel;
            }
            if (speaking == local.IsSpeaking)
            {
                return;
            }
            local.IsSpeaking = speaking;
            if (speaking)
            {
                sent = 0;
                captured = 0;
                roomChannels.Open(globalRoom);
                Console.WriteLine($"[voice] you speak at level {speakLevel:0.###}");
                return;
            }
            roomChannels.Close(globalRoom);
            Transmit();
            local.Amplitude = 0;
            Console.WriteLine($"[voice] you stop after {sent} frames");
        }

        void Update()
        {
            if (LocalPlayerName == null || !players[LocalPlayerName].IsSpeaking)
            {
                return;
            }
            // The frame time is 960 / 48000 = 0.02 s. A 0.05 s frame delta sends two frames and
            // carries 0.01 s over.
            float frame = (float)codec.FrameSize / codec.SampleRate;
            for (captured += Time.deltaTime; captured >= frame; captured -= frame)
            {
                Transmit();
            }
        }

        void Transmit()
        {
            // Each frame is the four bytes of the float level, not encoded audio as Dissonance
            // sends.
            network?.SendVoice(new ArraySegment<byte>(BitConverter.GetBytes(level)));
            sent++;
        }

        void Play(VoicePacket packet)
        {
            if (players.TryGetValue(packet.SenderPlayerId, out var state) && packet.EncodedAudioFrame.Count >= 4)
            {
                // The first four bytes are read back as the sender's level, in place of decoding
                // and playing audio.
                state.Amplitude = BitConverter.ToSingle(packet.EncodedAudioFrame.Array, packet.EncodedAudioFrame.Offset);
                played[packet.SenderPlayerId]++;
            }
        }

        void SetSpeaking(string playerName, bool speaking)
        {
            if (!players.TryGetValue(playerName, out var state))
            {
                return;
            }
            state.IsSpeaking = speaking;
            if (speaking)
            {
                played[playerName] = 0;
                Console.WriteLine($"[voice] {playerName} speaks");
                return;
            }
            playbacks.TryGetValue(playerName, out var playback);
            Console.WriteLine($"[voice] {playerName} stops: played {played[playerName]} frames at level {state.Amplitude:0.###}" + (playback ? " at " + playback.transform.position : ""));
        }

        void OnPlayerJoined(string playerName, CodecSettings codecSettings, Vector3 position)
        {
            if (players.ContainsKey(playerName))
            {
                return;
            }
            players[playerName] = new VoicePlayerState();
            played[playerName] = 0;
            Console.WriteLine($"[voice] {playerName} joins at {position}");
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
            Console.WriteLine($"[voice] {playerName} leaves");
            if (playbacks.Remove(playerName, out var playback))
            {
                Destroy(playback.gameObject);
            }
        }
    }
}
