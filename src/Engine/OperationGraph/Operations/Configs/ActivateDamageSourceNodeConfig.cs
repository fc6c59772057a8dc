/*
 * Chain config whose Create builds an ActivateDamageSourceNode for the target; its success and
 * cancel successors come from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(ActivateDamageSourceNodeConfig),
        menuName = "OperationsGraph/Operations/ActivateDamageSourceNodeConfig",
        order = 0)]
    public class ActivateDamageSourceNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new ActivateDamageSourceNode(target, this);
        }
    }
}
