/*
 * Chain config whose Create builds an ActivateNode for the target, with success and cancel
 * successors from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(ActivateNodeConfig),
        menuName = "OperationsGraph/Operations/ActivateNodeConfig",
        order = 0)]
    public class ActivateNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new ActivateNode(target, this);
        }
    }
}
