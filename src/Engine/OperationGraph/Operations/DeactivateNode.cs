/*
 * Chain node that calls Deactivate on the target's IDeactivate component and returns SUCCESS on
 * every Update.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class DeactivateNode : BaseChainOperationNode
	{
		private Interfaces.IDeactivate m_deactivate;
        
		public DeactivateNode(OperationObject operationObject, DeactivateNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Init()
		{
			// Looked up only here, so Update depends on Init having run beforehand; Cancel has
			// nothing to undo.
			m_deactivate = Target.Get<Interfaces.IDeactivate>();
		}

		public override void Cancel()
		{

		}

		public override OperationResult Update(float deltaTime)
		{
			m_deactivate.Deactivate();

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
