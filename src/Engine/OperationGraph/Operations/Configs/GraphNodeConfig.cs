/*
 * Node config holding a graph config for GraphNode; it derives from neither the chain base config
 * nor the end base config, so it names no successors.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(GraphNodeConfig),
        menuName = "OperationsGraph/Operations/GraphNodeConfig",
        order = 0)]
    public class GraphNodeConfig : BaseOperationNodeConfig, IOperationNodeConfig
    {
        [SerializeField]
        private BaseOperationGraphConfig  m_graphConfig;

        public BaseOperationGraphConfig GraphConfig => m_graphConfig;

        public override BaseOperationNode Create(OperationObject target)
        {
            return new GraphNode(target, this);
        }
    }
}
