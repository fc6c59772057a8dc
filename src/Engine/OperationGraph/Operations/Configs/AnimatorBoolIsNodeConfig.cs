/*
 * Chain config for AnimatorBoolIsNode with an Animator parameter name, a bool Value and a fail
 * successor.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(AnimatorBoolIsNodeConfig),
        menuName = "OperationsGraph/Operations/AnimatorBoolIsNodeConfig",
        order = 0)]
    public class AnimatorBoolIsNodeConfig : BaseAnimatorParameterChainNodeConfig, IFailableChainOperationNodeConfig
    {
        [SerializeField]
        private BaseOperationNodeConfig m_failNodeConfig;

        [SerializeField]
        private bool  m_value;

        /// <summary>
        /// Implementing IFailableChainOperationNodeConfig lets SimpleGraph follow this config on
        /// FAILED instead of throwing.
        /// </summary>
        public BaseOperationNodeConfig FailNodeConfig => m_failNodeConfig;

        
        public bool Value => m_value;

        public override BaseOperationNode Create(OperationObject target)
        {
            return new AnimatorBoolIsNode(target, this);
        }
    }
}
