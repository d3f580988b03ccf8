// Stand-in for Dissonance Voice Chat (Dissonance.Audio): codec settings and the per-player playback component.
using UnityEngine;

namespace Dissonance.Audio.Codecs
{
    public enum Codec : byte
    {
        Identity = 0,
        Opus = 1
    }

    public struct CodecSettings
    {
        public CodecSettings(Codec codec, uint frameSize, int sampleRate)
        {
            Codec = codec;
            FrameSize = frameSize;
            SampleRate = sampleRate;
        }

        public Codec Codec { get; }
        public uint FrameSize { get; }
        public int SampleRate { get; }
    }
}

namespace Dissonance.Audio.Playback
{
    public class VoicePlayback : MonoBehaviour
    {
        /// <summary>
        /// Holds only the name, while Dissonance's component also plays the voice.
        /// </summary>
        public string PlayerName { get; internal set; }
    }
}
