// Stand-in for UnityEngine.Animations.AnimationPlayableOutput: the animator output of a playable graph.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationPlayableOutput
    {
        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target) => default;

        public void SetSourcePlayable<T>(T playable) where T : struct
        {
        }
    }
}
