/*
 * Asset naming the first node of a SimpleGraph; each node's config then names its successors, so
 * the graph is the chain of nodes reachable from this start.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Graphs.Configs
{
    [CreateAssetMenu(
        fileName = nameof(SimpleGraphConfig),
        menuName = "OperationsGraph/Graphs/SimpleGraphConfig",
        order = 0)]
    public class SimpleGraphConfig : BaseOperationGraphConfig
    {
        [SerializeField]
        private BaseOperationNodeConfig m_initNodeConfig;

        public BaseOperationNodeConfig InitNodeConfig => m_initNodeConfig;

        public override BaseOperationGraph Create(OperationObject target)
        {
            return new SimpleGraph(target, this);
        }
    }
}
