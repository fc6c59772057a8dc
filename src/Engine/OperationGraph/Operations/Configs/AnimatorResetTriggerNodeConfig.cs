/*
 * Chain config naming an Animator trigger parameter; Create builds an AnimatorResetTriggerNode,
 * and its success and cancel successors come from the chain base.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(AnimatorResetTriggerNodeConfig),
        menuName = "OperationsGraph/Operations/AnimatorResetTriggerNodeConfig",
        order = 0)]
    public class AnimatorResetTriggerNodeConfig: BaseAnimatorParameterChainNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new AnimatorResetTriggerNode(target, this);
        }
    }
}
