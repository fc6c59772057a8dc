/*
 * Runs a list of graphs in order, creating each one from its config when the previous one
 * finishes, and reports true until the last one is done.
 */
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Graphs.Configs;

namespace Engine.OperationGraph.Graphs
{
    public class SequenceGraph : BaseOperationGraph<SequenceGraphConfig>
    {
        /// <summary>
        /// Not reset by Init, so a second Init continues from the current position.
        /// </summary>
        private int  m_graphIndex;
        private BaseOperationGraph  m_activeGraph;
        private bool  m_isComplete;

        public SequenceGraph(OperationObject target, SequenceGraphConfig config) : base(target, config)
        {

        }
        
        public override void Init()
        {
            // An empty Sequence marks the graph complete before any Update.
            if (m_graphIndex < Config.Sequence.Length)
            {
                m_activeGraph = Config.Sequence[m_graphIndex].Create(Target);
                m_activeGraph.Init();
            }
            else
            {
                m_isComplete = true;
            }
        }

        public override bool Update(float deltaTime)
        {
            if (m_isComplete)
                return false;

            if (m_activeGraph.Update(deltaTime))
                return true;

            m_graphIndex++;
            if (m_graphIndex < Config.Sequence.Length)
            {
                m_activeGraph = Config.Sequence[m_graphIndex].Create(Target);
                m_activeGraph.Init();
                // The new graph gets one Update this frame; its result is not used, and true is
                // returned even if it finished at once.
                Update(deltaTime);
                return true;
            }
            else
            {
                m_isComplete = true;
                return false;
            }
        }

        public override void Cancel()
        {
            if (m_isComplete)
                return;

            m_activeGraph.Cancel();
        }
    }
}
