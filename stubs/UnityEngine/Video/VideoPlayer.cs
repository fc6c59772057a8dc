// Stand-in for UnityEngine.Video.VideoPlayer: keeps its url; nothing is decoded, so a prepared video is empty and playing it ends at once.
using System;

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public event Action<VideoPlayer> prepareCompleted;
        public event Action<VideoPlayer, string> errorReceived { add { } remove { } }

        public string url { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying => false;
        public double time => 0d;

        public void Prepare()
        {
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play() { }

        public void Stop()
        {
            isPrepared = false;
        }
    }
}
