// Stand-in for UnityEngine.Timeline.TimelineAsset: a timeline of tracks; none are loaded here, so it is empty and has no length.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks;
    }
}
