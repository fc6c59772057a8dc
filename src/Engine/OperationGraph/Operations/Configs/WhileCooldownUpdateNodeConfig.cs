/*
 * Chain config whose Create builds a WhileCooldownUpdateNode for the target; its success and
 * cancel successors come from the chain base config.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(WhileCooldownUpdateNodeConfig),
        menuName = "OperationsGraph/Operations/WhileCooldownUpdateNodeConfig",
        order = 0)]
    public class WhileCooldownUpdateNodeConfig : BaseChainOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new WhileCooldownUpdateNode(target, this);
        }
    }
}
