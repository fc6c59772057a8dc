/*
 * Chain node that clears the animator trigger identified by the config hash and returns SUCCESS in
 * the same Update.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class AnimatorResetTriggerNode : BaseAnimatorChainOperationNode
	{
		public AnimatorResetTriggerNode(OperationObject operationObject, AnimatorResetTriggerNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			AnimatorResetTriggerNodeConfig animatorTriggerConfig = GetConfig<AnimatorResetTriggerNodeConfig>();
			
			// The trigger's prior state is not checked, so SUCCESS is returned whether or not it
			// was set.
			Animator.ResetTrigger(animatorTriggerConfig.Hash);

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
