// Stand-in for UnityEngine.Playables.PlayableAsset: an asset a director plays.
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
    }
}
