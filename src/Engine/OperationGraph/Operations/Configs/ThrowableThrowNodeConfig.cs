/*
 * Chain config whose Create builds a ThrowableThrowNode for the target, with success and cancel
 * successors from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(ThrowableThrowNodeConfig),
        menuName = "OperationsGraph/Operations/ThrowableThrowNodeConfig",
        order = 0)]
    public class ThrowableThrowNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new ThrowableThrowNode(target, this);
        }
    }
}
