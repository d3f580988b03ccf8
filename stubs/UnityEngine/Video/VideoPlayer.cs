// Stand-in for UnityEngine.Video: VideoPlayer and VideoClip, holding the clip a script assigns; nothing is decoded or shown.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object { }

    public sealed class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
    }
}
