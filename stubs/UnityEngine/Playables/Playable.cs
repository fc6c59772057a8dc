// Stand-in for UnityEngine.Playables.Playable: a node of a playable graph with its speed.
namespace UnityEngine.Playables
{
    public struct Playable
    {
        private readonly PlayableNode m_Node;

        internal Playable(PlayableNode node)
        {
            m_Node = node;
        }

        public void SetSpeed(double value) => m_Node.Speed = value;

        internal double GetSpeed() => m_Node.Speed;
    }
}
