/*
 * Chain config naming an Animator trigger parameter; Create builds an AnimatorSetTriggerNode, with
 * success and cancel successors from the chain base.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(AnimatorSetTriggerNodeConfig),
        menuName = "OperationsGraph/Operations/AnimatorSetTriggerNodeConfig",
        order = 0)]
    public class AnimatorSetTriggerNodeConfig: BaseAnimatorParameterChainNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new AnimatorSetTriggerNode(target, this);
        }
    }
}
