/*
 * Chain config pairing an Animator parameter name with a bool Value; Create builds an
 * AnimatorSetBoolNode, and its successors come from the chain base.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(AnimatorSetBoolNodeConfig),
        menuName = "OperationsGraph/Operations/AnimatorSetBoolNodeConfig",
        order = 0)]
    public class AnimatorSetBoolNodeConfig : BaseAnimatorParameterChainNodeConfig
    {
        [SerializeField]
        private bool m_value;

        public bool Value => m_value;

        public override BaseOperationNode Create(OperationObject target)
        {
            return new AnimatorSetBoolNode(target, this);
        }
    }
}
