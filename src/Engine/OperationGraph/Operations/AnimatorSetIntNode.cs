/*
 * Chain node that sets the animator integer parameter named by the config hash to the configured
 * value and returns SUCCESS.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class AnimatorSetIntNode : BaseAnimatorChainOperationNode
	{
		public AnimatorSetIntNode(OperationObject operationObject, AnimatorSetIntNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			AnimatorSetIntNodeConfig animatorIntConfig = GetConfig<AnimatorSetIntNodeConfig>();
			
			// No range check is applied; whatever Value holds is written on every Update.
			Animator.SetInteger(animatorIntConfig.Hash, animatorIntConfig.Value);

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
