// Stand-in for UnityEngine.Animations.AnimationScriptPlayable: a playable holding an animation job's data.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationScriptPlayable
    {
        private PlayableNode m_Node;

        /// <summary>
        /// inputCount is ignored here, while Unity gives the new playable that many inputs.
        /// </summary>
        public static AnimationScriptPlayable Create<T>(PlayableGraph graph, T jobData, int inputCount = 0)
            where T : struct, IAnimationJob
        {
            var playable = new AnimationScriptPlayable { m_Node = graph.AddNode() };
            playable.m_Node.JobData = jobData;
            return playable;
        }

        public T GetJobData<T>() where T : struct, IAnimationJob => (T)m_Node.JobData;

        public void SetJobData<T>(T jobData) where T : struct, IAnimationJob => m_Node.JobData = jobData;
    }
}
