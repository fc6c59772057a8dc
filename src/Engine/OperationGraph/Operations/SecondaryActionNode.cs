/*
 * Chain node that invokes SecondaryAction on the target's ISecondaryAction component each Update
 * and returns SUCCESS via Config.Debug.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class SecondaryActionNode : BaseChainOperationNode
	{
		private Interfaces.ISecondaryAction m_secondaryAction;

		public SecondaryActionNode(OperationObject operationObject, SecondaryActionNodeConfig config) : base(
			operationObject, config)
		{
		}

		public override void Init()
		{
			// Set only in Init, so Init must run before Update calls SecondaryAction on it.
			m_secondaryAction = Target.Get<Interfaces.ISecondaryAction>();
		}

		public override void Cancel()
		{
		}

		public override OperationResult Update(float deltaTime)
		{
			m_secondaryAction.SecondaryAction();

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
