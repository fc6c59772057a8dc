/*
 * Chain config whose Create builds a DeactivateNode for the target, with success and cancel
 * successors from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(DeactivateNodeConfig),
        menuName = "OperationsGraph/Operations/DeactivateNodeConfig",
        order = 0)]
    public class DeactivateNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new DeactivateNode(target, this);
        }
    }
}
