// Stand-in for UnityEngine.Video.VideoPlayer: plays a video; keeps its settings, nothing is decoded.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
    }
}
