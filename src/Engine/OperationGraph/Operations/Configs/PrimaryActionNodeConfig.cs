/*
 * Chain config whose Create builds a PrimaryActionNode for the target, with success and cancel
 * successors from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(PrimaryActionNodeConfig),
        menuName = "OperationsGraph/Operations/PrimaryActionNodeConfig",
        order = 0)]
    public class PrimaryActionNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new PrimaryActionNode(target, this);
        }
    }
}
