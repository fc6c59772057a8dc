/*
 * Condition node: Update compares the animator bool named by the config hash with the config
 * value, giving SUCCESS on a match and FAILED otherwise.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class AnimatorBoolIsNode : BaseAnimatorChainOperationNode
	{
		public AnimatorBoolIsNode(OperationObject operationObject, AnimatorBoolIsNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			// The config is requested as its concrete type on every Update rather than kept in a
			// field.
			AnimatorBoolIsNodeConfig animatorBoolConfig = GetConfig<AnimatorBoolIsNodeConfig>();
			
			if (Animator.GetBool(animatorBoolConfig.Hash) == animatorBoolConfig.Value)
			{
				return Config.Debug(OperationResult.SUCCESS);
			}
			
			return Config.Debug(OperationResult.FAILED);
		}
	}
}
