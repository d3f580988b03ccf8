/*
 * Carries Dissonance voice between players over a Smartfox connection, acting as Dissonance's
 * network in client mode. Encoded local frames arrive in SendVoice, get a 17-byte header (speaking
 * flag, channel session, sequence, UTC send time) and go to SmartfoxManager. Incoming messages
 * reach OnReceiveEvent, which strips that header, tracks each sender's session in a
 * SmartfoxReceiver to raise start and stop speaking events, and raises VoicePacketReceived. Room
 * channel open and close callbacks set the speaking flag and begin new sessions. While recording,
 * sent packets are also buffered, and Update replays them through OnReceiveEvent as a local
 * player.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dissonance.Audio.Codecs;
using Dissonance.Audio.Playback;
using Dissonance.Integrations.Smartfox;
using Dissonance.Networking;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Dissonance;

namespace Dissonance.Integrations.Smartfox
{

    public class SmartfoxDissonanceNetwork : MonoBehaviour, ICommsNetwork, ICommsNetworkState
    {
        public string PlayerName { get; private set; }
        public Rooms Rooms { get; private set; }
        public PlayerChannels PlayerChannels { get; private set; }
        public RoomChannels RoomChannels { get; private set; }
        public CodecSettings CodecSettings { get; private set; }
        /// <summary>
        /// Full sent packets held while recording; Update replays and removes them oldest first,
        /// one per frame, and clears them when recording stops.
        /// </summary>
        private List<byte[]> localBuffer = new List<byte[]>();
        /// <summary>
        /// Per-sender receive state keyed by Smartfox sender id, created on that sender's first
        /// packet.
        /// </summary>
        protected Dictionary<int, SmartfoxReceiver> remoteChannelSession = new Dictionary<int, SmartfoxReceiver>();
        private List<MyPacket> packetList = new List<MyPacket>();
        private uint currentChannelSession;
        private uint channelSession;
        /// <summary>
        /// Holds the single "Global" player channel attached to every incoming VoicePacket; it is
        /// created in Initialize.
        /// </summary>
        private List<RemoteChannel> channelsList;

        struct MyPacket
        {
            public VoicePacket voicePacket;
            public uint channelSession;


        }

        /// <summary>
        /// Fixed at Client; ModeChanged is not raised anywhere in this class.
        /// </summary>
        public Dissonance.Networking.NetworkMode Mode { get { return Dissonance.Networking.NetworkMode.Client; } }

        public event Action<NetworkMode> ModeChanged;

        /// <summary>
        /// Called when a player connects, Parameters are Player Name, Codec Settings, and Player Position
        /// </summary>
        public event Action<string, CodecSettings, Vector3> PlayerJoined;

        /// <summary>
        /// Called when a player disconnects, Parameter is Player Name
        /// </summary>
        public event Action<string> PlayerLeft;

        /// <summary>
        /// Fired when we recieve a voice packet from the server
        /// </summary>
        public event Action<Dissonance.Networking.VoicePacket> VoicePacketReceived;

        public event Action<TextMessage> TextPacketReceived;

        /// <summary>
        /// Called when a player starts speaking, Parameter is player name
        /// </summary>
        public event Action<string> PlayerStartedSpeaking;

        /// <summary>
        /// Called when a player stops speaking, Parameter is player name
        /// </summary>
        public event Action<string> PlayerStoppedSpeaking;

        /// <summary>
        /// Called when a player enters a room
        /// </summary>
        public event Action<RoomEvent> PlayerEnteredRoom;

        /// <summary>
        /// Called when a player exits a room
        /// </summary>
        public event Action<RoomEvent> PlayerExitedRoom;
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Receive state for one sender: the session currently playing and whether a start-speaking
        /// event has been raised for it.
        /// </summary>
        public class SmartfoxReceiver
        {
            public uint ChannelSession;
            public uint Sequence;
            public bool startedSpeak;
        }
        /// <summary>
        /// Override point that runs after the name, rooms and channels are stored and before
        /// IsInitialized becomes true.
        /// </summary>
        protected virtual void Initialize()
        {

        }
        private String remotePlayerName;

        private ConnectionStatus _status;
        public ConnectionStatus Status
        {
            get
            {
                return _status;
            }
        }
        /// <summary>
        /// Null arguments are rejected before anything is stored, so a failed call changes no
        /// state; codecSettings is stored without a check.
        /// </summary>
        void ICommsNetwork.Initialize([NotNull] string playerName, [NotNull] Rooms rooms, [NotNull] PlayerChannels playerChannels, [NotNull] RoomChannels roomChannels, CodecSettings codecSettings)
        {
            if (playerName == null)
            {
                throw new ArgumentNullException("playerName");
            }
            if (rooms == null)
            {
                throw new ArgumentNullException("rooms");
            }
            if (playerChannels == null)
            {
                throw new ArgumentNullException("playerChannels");
            }
            if (roomChannels == null)
            {
                throw new ArgumentNullException("roomChannels");
            }

            PlayerName = playerName;
            Rooms = rooms;
            PlayerChannels = playerChannels;
            RoomChannels = roomChannels;
            CodecSettings = codecSettings;

            this.Initialize();

            IsInitialized = true;
            // From here on, room channels opening and closing drive the speaking flag and the
            // session counter that SendVoice writes.
            roomChannels.OpenedChannel += OpenRoomChannel;
            roomChannels.ClosedChannel += CloseRoomChannel;


            PlaybackOptions playerPlaybackOpt = new PlaybackOptions(false, 1f, ChannelPriority.Default);
            var remoteChannel = new RemoteChannel("Global", ChannelType.Player, playerPlaybackOpt);
            channelsList = new List<RemoteChannel>();

            channelsList.Add(remoteChannel);
            comms = GetComponent<DissonanceComms>();

            PerformenceTest.dissonace = gameObject;
        }




        /// <summary>
        /// Raises PlayerJoined only if something is subscribed, then remembers the name.
        /// </summary>
        public void ConnectPlayer(string name, CodecSettings codecSettings, Vector3 position)
        {
            if (PlayerJoined != null)
                PlayerJoined(name, codecSettings, position);
            remotePlayerName = name;
        }

        public void DissconectPlayer(string name)
        {
            if (PlayerLeft != null)
            {
                PlayerLeft(name);
            }
        }

        /// <summary>
        /// Sequence number of the next outgoing frame; it resets to 0 when a room channel opens and
        /// advances only when a frame is actually sent.
        /// </summary>
        uint squence = 0;
        uint localSequence = 0;
        /// <summary>
        /// True from a channel opening until one closes; it is sent as the first header byte.
        /// </summary>
        private bool speaking = false;

        void OpenRoomChannel(RoomName room, [NotNull] ChannelProperties config)
        {
            if (room == null)
            {
                throw new ArgumentNullException("room");
            }
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            // Only the first open after a close starts a new session. Example: after a close,
            // opening room A moves the session to 1, and opening room B while still speaking keeps
            // 1; the sequence restarts both times.
            squence = 0;
            if (!speaking)
            {
                channelSession++;
            }
            speaking = true;

        }

        void CloseRoomChannel(RoomName room, [NotNull] ChannelProperties config)
        {
            if (room == null)
            {
                throw new ArgumentNullException("room");
            }
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }



            // squence is left as is, so while no channel is open, any frame that SendVoice gets
            // after a frame was sent counts as closing.
            speaking = false;

        }

        private void PackFloat(float f, byte[] buf, ref int offset)
        {
            var bits = BitConverter.GetBytes(f);
            Buffer.BlockCopy(bits, 0, buf, offset, 4);
            offset += 4;
        }
        /// <summary>
        /// Each packer writes the value's bytes at offset and advances offset by its size;
        /// BitConverter uses machine byte order, and OnReceiveEvent reads the same way.
        /// </summary>
        private void PackLong(long u, byte[] buf, ref int offset)
        {
            var bits = BitConverter.GetBytes(u);
            Buffer.BlockCopy(bits, 0, buf, offset, 8);
            offset += 8;
        }

        private void PackUInt32(uint u, byte[] buf, ref int offset)
        {
            var bits = BitConverter.GetBytes(u);
            Buffer.BlockCopy(bits, 0, buf, offset, 4);
            offset += 4;
        }

        public void SendVoice(ArraySegment<byte> data)
        {
            // Dropped frames do not advance the sequence, so muted or observer time leaves no gaps
            // in numbering. The frame that closes a speech whose frames went out is always sent, so
            // the listeners hear it end.
            bool closing = !speaking && squence > 0;
            if (!DroneSettings.micEnabled && !closing) return;
            // Observers are dropped only if they also lack canSpeak.
            if (DroneSettings.isObserver && !DroneSettings.canSpeak && !closing) return;

            // ToBinary keeps the UTC kind, so FromBinary on the receiving side restores it.
            var time = DateTime.UtcNow.ToBinary();

            // The header is 1 flag byte, 4 session, 4 sequence and 8 time bytes, 17 in all; a
            // 40-byte frame gives a 57-byte buffer.
            var buf = new byte[data.Count + 9 + 8];
            buf[0] = (byte)(speaking ? 1 : 0);
            var offset = 1;
            PackUInt32(channelSession, buf, ref offset);
            PackUInt32(squence, buf, ref offset);
            PackLong(time, buf, ref offset);
            Buffer.BlockCopy(data.Array, data.Offset, buf, offset, data.Count);
            SmartfoxManager.instance.SendAudioData((int)squence, buf, false);
            // The sequence advances after the send, so the first frame of a channel opening goes
            // out as 0.
            squence++;

            if (RecordingVideoControl.Instance.isRecording)
            {
                // The whole packet, header included, is kept, so Update can feed it to
                // OnReceiveEvent as if it came from the network.
                localBuffer.Add(buf);
            }
        }

        /// <summary>
        /// Text messages are only logged here; nothing is sent.
        /// </summary>
        public void SendText(string data, ChannelType recipientType, string recipientId)
        {
            string debugText = "send text  "+ data + "  "+recipientType.ToString() + "   "+recipientId;
            Debug.Log(debugText);
        }

        public void OnReceiveEvent(int eventCode, byte[] data, int senderId)
        {
            // Packets shorter than the 17-byte header are dropped; a packet that is only a header
            // yields an empty frame.
            if (data == null || data.Length < 9 + 8) return;

            var receiver = new SmartfoxReceiver();
            // A sender's first packet creates its state with session 0 and no speech started.
            if (!remoteChannelSession.TryGetValue(senderId, out receiver))
            {
                receiver = new SmartfoxReceiver();
                remoteChannelSession.Add(senderId, receiver);
            }
            // The sender id's decimal text serves as the player name, which matches the name
            // ConnectPlayer gets during local replay.
            var playerName = senderId.ToString() ?? "";


            var frame = new byte[data.Length - 9 - 8];
            // Skips the flag byte at index 0, which is checked only after the packet is delivered.
            var offset = 1;

            var channelSession = BitConverter.ToUInt32(data, offset);
            offset += 4;

            var seq = BitConverter.ToUInt32(data, offset);
            offset += 4;

            var timestamp = BitConverter.ToInt64(data, offset);
            offset += 8;

            var lag = DateTime.UtcNow - DateTime.FromBinary(timestamp);



            // Packets from a session older than the one playing are dropped. Example: while
            // session 3 plays, a late packet of session 2 is ignored, and a packet of session 4
            // first ends 3, then starts 4.
            if (channelSession < receiver.ChannelSession) return;
            if (receiver.startedSpeak && channelSession != receiver.ChannelSession)
            {
                PlayerStoppedSpeaking.Invoke(playerName);
                receiver.startedSpeak = false;
            }

            // After a closing frame, further packets of the same session start speech again.
            if (!receiver.startedSpeak)
            {
                receiver.startedSpeak = true;
                receiver.ChannelSession = channelSession;
                PlayerStartedSpeaking.Invoke(playerName);
            }




            Buffer.BlockCopy(data, offset, frame, 0, frame.Length);
            var segment = new ArraySegment<byte>(frame);
            // Every packet gets default priority, the one Global channel, and the header's
            // sequence number.
            var vp = new Dissonance.Networking.VoicePacket(playerName, ChannelPriority.Default, 1, false, segment, seq, channelsList);
            VoicePacketReceived.Invoke(vp);
            // A frame sent after the channel closed ends the speech.
            if (data[0] == 0)
            {
                receiver.startedSpeak = false;
                PlayerStoppedSpeaking.Invoke(playerName);
            }
        }

        void Start()
        {

        }

        public Text voiceLatencyText;
        DissonanceComms comms;
        bool localPlayback = false;
        /// <summary>
        /// Each frame, while the mic is enabled and comms knows the local player, publishes the
        /// local speaking amplitude and drives the local replay of recorded packets when in a room.
        /// </summary>
        void Update()
        {

            if ( DroneSettings.micEnabled && comms != null && comms.LocalPlayerName != null)
            {
                VoicePlayerState local = comms.FindPlayer(comms.LocalPlayerName);

                if (local != null)
                {
                    if (local.IsSpeaking)
                    {
                        AvatarDataSender.voiceAplitude = local.Amplitude;
                    }
                    else
                    {
                        // The amplitude is zero whenever the local player is silent, so listeners
                        // of voiceAplitude see no leftover level.
                        AvatarDataSender.voiceAplitude = 0;
                    }
                }
                    

                if (SmartfoxManager.instance.myRoom != null)
                {
                    if (RecordingVideoControl.Instance.isRecording)
                    {
                        if (!localPlayback) { 
                        // The first recording frame only registers the local player as a remote
                        // speaker under its Smartfox id; replay begins on the next frame.
                        localPlayback = true;
                        // The replay player uses Opus with the configured frame size and sample
                        // rate.
                        var codec = new CodecSettings(Dissonance.Audio.Codecs.Codec.Opus, this.CodecSettings.FrameSize, this.CodecSettings.SampleRate);
                            // ADD PLAYER
                            ConnectPlayer(SmartfoxManager.instance.myID.ToString() ?? "",codec, CameraController.Instance.transform.position);
                    }else
                        {
                            if (localBuffer.Count > 0) {

                                // The oldest buffered packet takes the same path as a network
                                // packet, one per Update.
                                OnReceiveEvent(0, localBuffer[0], SmartfoxManager.instance.myID);
                                localBuffer.RemoveAt(0);
                            }


                        }



                    }else{

                        if (localPlayback)
                        {
                            // When recording ends, the replay player leaves and any unplayed
                            // packets are discarded.
                            localPlayback = false;
                            // REMOVE PLAYER
                            DissconectPlayer(SmartfoxManager.instance.myID.ToString() ?? "");
                            localBuffer.Clear();
                        }


                    }


               




                }
            }



        }



    }
}
