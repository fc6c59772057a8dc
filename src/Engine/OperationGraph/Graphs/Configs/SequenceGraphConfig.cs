/*
 * Asset listing graph configs to run one after another; Create returns a SequenceGraph, which
 * builds each graph only when its turn comes.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Graphs.Configs
{
    [CreateAssetMenu(
        fileName = nameof(SequenceGraphConfig),
        menuName = "OperationsGraph/Graphs/SequenceGraphConfig",
        order = 0)]
    public class SequenceGraphConfig : BaseOperationGraphConfig
    {
        /// <summary>
        /// An empty array makes the sequence complete at Init.
        /// </summary>
        [SerializeField]
        private BaseOperationGraphConfig[]  m_sequence;

        public BaseOperationGraphConfig[] Sequence => m_sequence;

        public override BaseOperationGraph Create(OperationObject target)
        {
            return new SequenceGraph(target, this);
        }
    }
}
