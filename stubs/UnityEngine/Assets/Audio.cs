// Stand-in for UnityEngine audio (AudioClip, AudioSource): the playback settings and state a script sets; no sound is output, each play is printed.
namespace UnityEngine
{
    public sealed partial class AudioClip
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        private bool started;
        private float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => started && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            started = true;
            startTime = Time.time;
            Debug.Log($"Audio {name} plays {clip?.name}");
        }

        public void Stop() => started = false;
    }
}
