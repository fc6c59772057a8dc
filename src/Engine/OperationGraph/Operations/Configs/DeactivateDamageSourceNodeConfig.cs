/*
 * Chain config whose Create builds a DeactivateDamageSourceNode for the target; its success and
 * cancel successors come from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(DeactivateDamageSourceNodeConfig),
        menuName = "OperationsGraph/Operations/DeactivateDamageSourceNodeConfig",
        order = 0)]
    public class DeactivateDamageSourceNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new DeactivateDamageSourceNode(target, this);
        }
    }
}
