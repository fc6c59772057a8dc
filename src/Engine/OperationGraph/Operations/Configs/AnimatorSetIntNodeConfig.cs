/*
 * Chain config pairing an Animator parameter name with an int Value; Create builds an
 * AnimatorSetIntNode.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(AnimatorSetIntNodeConfig),
        menuName = "OperationsGraph/Operations/AnimatorSetIntNodeConfig",
        order = 0)]
    public class AnimatorSetIntNodeConfig : BaseAnimatorParameterChainNodeConfig
    {
        [SerializeField]
        private int m_value;

        /// <summary>
        /// Virtual, so a subclass can supply the value from somewhere other than m_value.
        /// </summary>
        public virtual int Value => m_value;

        public override BaseOperationNode Create(OperationObject target)
        {
            return new AnimatorSetIntNode(target, this);
        }
    }
}
