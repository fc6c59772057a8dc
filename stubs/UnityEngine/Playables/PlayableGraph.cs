// Stand-in for UnityEngine.Playables.PlayableGraph: a graph of playables; nothing is evaluated, so playing it finishes its playables at once.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        private GraphState m_State;

        public static PlayableGraph Create() => Create(null);

        public static PlayableGraph Create(string name) => new PlayableGraph { m_State = new GraphState() };

        public bool IsValid() => m_State != null && !m_State.Destroyed;
        public bool IsPlaying() => IsValid() && m_State.Playing;

        /// <summary>
        /// Nodes that keep the default infinite duration keep their time; Unity instead advances
        /// node times each frame while the graph plays.
        /// </summary>
        public void Play()
        {
            m_State.Playing = true;
            foreach (PlayableNode node in m_State.Nodes)
            {
                if (node.Time < node.Duration && node.Duration < double.MaxValue)
                {
                    node.Time = node.Duration;
                }
            }
        }

        public void Stop() => m_State.Playing = false;
        public void Destroy() => m_State.Destroyed = true;
        /// <summary>
        /// Only stored here; Unity takes the graph's time from this clock.
        /// </summary>
        public void SetTimeUpdateMode(DirectorUpdateMode value) => m_State.UpdateMode = value;
        public Playable GetRootPlayable(int index) => new Playable(m_State.Nodes[index]);

        internal PlayableNode AddNode()
        {
            var node = new PlayableNode();
            m_State.Nodes.Add(node);
            return node;
        }

        private sealed class GraphState
        {
            public readonly List<PlayableNode> Nodes = new List<PlayableNode>();
            public bool Destroyed;
            public bool Playing;
            public DirectorUpdateMode UpdateMode;
        }
    }

    internal sealed class PlayableNode
    {
        public double Time;
        public double Duration = double.MaxValue;
        public double Speed = 1d;
        public object JobData;
    }
}
