/*
 * Chain config whose Create builds a ThrowableHoldNode for the target, with success and cancel
 * successors from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(ThrowableHoldNodeConfig),
        menuName = "OperationsGraph/Operations/ThrowableHoldNodeConfig",
        order = 0)]
    public class ThrowableHoldNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new ThrowableHoldNode(target, this);
        }
    }
}
