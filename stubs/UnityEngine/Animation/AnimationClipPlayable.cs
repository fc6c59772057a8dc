// Stand-in for UnityEngine.Animations.AnimationClipPlayable: a playable playing a clip; nothing is animated, so a played graph finishes it at once.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationClipPlayable
    {
        private PlayableNode m_Node;

        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            return new AnimationClipPlayable { m_Node = graph.AddNode() };
        }

        public void SetDuration(double value) => m_Node.Duration = value;

        public bool IsDone() => m_Node.Time >= m_Node.Duration;
    }
}
