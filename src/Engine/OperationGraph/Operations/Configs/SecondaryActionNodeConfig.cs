/*
 * Chain config whose Create builds a SecondaryActionNode for the target, with success and cancel
 * successors from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(SecondaryActionNodeConfig),
        menuName = "OperationsGraph/Operations/SecondaryActionNodeConfig",
        order = 0)]
    public class SecondaryActionNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new SecondaryActionNode(target, this);
        }
    }
}
