// Stand-in for UnityEngine.Playables.PlayableGraph: a graph of playables; nothing is evaluated.
namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
    }
}
