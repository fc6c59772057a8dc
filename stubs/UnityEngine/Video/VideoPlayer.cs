// Stand-in for UnityEngine.Video.VideoPlayer: plays a video; it keeps its url, nothing is decoded or shown.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public string url { get; set; }

        public void Play() { }
        public void Stop() { }
    }
}
