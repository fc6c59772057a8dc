// Stand-in for UnityEngine.Timeline.TrackAsset: one track of a timeline.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
    }
}
