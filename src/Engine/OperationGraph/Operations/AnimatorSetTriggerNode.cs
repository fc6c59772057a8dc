/*
 * Chain node that fires the animator trigger named by the config hash and reports SUCCESS
 * immediately.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class AnimatorSetTriggerNode : BaseAnimatorChainOperationNode
	{
		public AnimatorSetTriggerNode(OperationObject operationObject, AnimatorSetTriggerNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			AnimatorSetTriggerNodeConfig animatorTriggerConfig = GetConfig<AnimatorSetTriggerNodeConfig>();
			
			// SUCCESS is returned right after setting, without waiting for the animator to consume
			// the trigger.
			Animator.SetTrigger(animatorTriggerConfig.Hash);

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
