/*
 * Chain node that writes the configured bool value to the animator parameter named by the config
 * hash, then returns SUCCESS.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class AnimatorSetBoolNode : BaseAnimatorChainOperationNode
	{
		public AnimatorSetBoolNode(OperationObject operationObject, AnimatorSetBoolNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			AnimatorSetBoolNodeConfig animatorBoolConfig = GetConfig<AnimatorSetBoolNodeConfig>();
			
			// The write happens on every Update call, so repeated updates rewrite the same value.
			Animator.SetBool(animatorBoolConfig.Hash, animatorBoolConfig.Value);

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
