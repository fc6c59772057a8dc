// Stand-in for UnityEngine.Playables.PlayableAsset: an asset a director plays, with its duration.
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => 0d;
    }
}
