/*
 * Waiting node: Update returns RUNNING while the animator bool named by the config hash equals the
 * configured value, and SUCCESS once it differs.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class AnimatorWhileBoolIsNode : BaseAnimatorChainOperationNode
	{
		public AnimatorWhileBoolIsNode(OperationObject operationObject, AnimatorWhileBoolIsNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			AnimatorWhileBoolIsNodeConfig animatorBoolConfig = GetConfig<AnimatorWhileBoolIsNodeConfig>();
			
			// Unlike AnimatorBoolIsNode this never fails; with Value true, for example, it stays
			// RUNNING until the bool becomes false.
			if (Animator.GetBool(animatorBoolConfig.Hash) == animatorBoolConfig.Value)
			{
				return Config.Debug(OperationResult.RUNNING);
			}
			
			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
