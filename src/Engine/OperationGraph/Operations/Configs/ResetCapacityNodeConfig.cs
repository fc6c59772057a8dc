/*
 * Chain config whose Create builds a ResetCapacityNode for the target, with success and cancel
 * successors from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(ResetCapacityNodeConfig),
        menuName = "OperationsGraph/Operations/ResetCapacityNodeConfig",
        order = 0)]
    public class ResetCapacityNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new ResetCapacityNode(target, this);
        }
    }
}
