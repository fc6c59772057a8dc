// Stand-in for UnityEngine.Timeline.TimelineAsset: a timeline of tracks.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
    }
}
