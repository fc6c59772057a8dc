/*
 * Chain config for AnimatorWhileBoolIsNode with an Animator parameter name and a bool Value; it
 * has no fail successor, so under SimpleGraph a FAILED result from its node throws.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(AnimatorWhileBoolIsNodeConfig),
        menuName = "OperationsGraph/Operations/AnimatorWhileBoolIsNodeConfig",
        order = 0)]
    public class AnimatorWhileBoolIsNodeConfig : BaseAnimatorParameterChainNodeConfig
    {
        [SerializeField]
        private bool  m_value;
        
        public bool Value => m_value;

        public override BaseOperationNode Create(OperationObject target)
        {
            return new AnimatorWhileBoolIsNode(target, this);
        }
    }
}
