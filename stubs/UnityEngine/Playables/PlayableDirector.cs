// Stand-in for UnityEngine.Playables.PlayableDirector: plays a timeline asset; keeps its state and time, nothing is evaluated.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}
