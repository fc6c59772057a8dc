/*
 * Chain node that invokes PrimaryAction on the target's IPrimaryAction component once per Update
 * and returns SUCCESS.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class PrimaryActionNode : BaseChainOperationNode
	{
		private Interfaces.IPrimaryAction m_primaryAction;

		public PrimaryActionNode(OperationObject operationObject, PrimaryActionNodeConfig config) : base(operationObject,
			config)
		{
		}

		public override void Init()
		{
			// Cached here for Update, which assumes Init has already run and found the component.
			m_primaryAction = Target.Get<Interfaces.IPrimaryAction>();
		}

		public override void Cancel()
		{
		}

		public override OperationResult Update(float deltaTime)
		{
			m_primaryAction.PrimaryAction();
        
			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
