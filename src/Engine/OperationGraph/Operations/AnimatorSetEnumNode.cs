/*
 * Chain node that writes an enum-style config value into an animator integer parameter and returns
 * SUCCESS in the same Update.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;
using Engine.OperationGraph.Operations.Configs.Base;

namespace Engine.OperationGraph.Operations
{
	public class AnimatorSetEnumNode : BaseAnimatorChainOperationNode
	{
		public AnimatorSetEnumNode(OperationObject operationObject, BaseAnimatorSetEnumNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			// Typed as the base config class, matching the constructor, so one node class serves
			// every config derived from it; Value goes to SetInteger.
			BaseAnimatorSetEnumNodeConfig animatorIntConfig = GetConfig<BaseAnimatorSetEnumNodeConfig>();
			
			Animator.SetInteger(animatorIntConfig.Hash, animatorIntConfig.Value);

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
