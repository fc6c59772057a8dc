/*
 * Chain node base that fetches the target's Animator in Init, so subclasses can use Animator only
 * after Init, and an override of Init needs base.Init() to keep it set.
 */
using UnityEngine;

namespace Engine.OperationGraph.Base
{
    public abstract class BaseAnimatorChainOperationNode: BaseChainOperationNode
    {
        protected Animator Animator { get; private set; }

        protected BaseAnimatorChainOperationNode(OperationObject operationObject, BaseChainOperationNodeConfig config) : base(
            operationObject, config)
        {

        }
        
        public override void Init()
        {
            Animator = Target.Get<Animator>();
        }
    }
}
