/*
 * Chain node whose Update calls Activate on the target's IActivate component and returns SUCCESS
 * via Config.Debug.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class ActivateNode : BaseChainOperationNode
	{
		private Interfaces.IActivate m_activate;
        
		public ActivateNode(OperationObject operationObject, ActivateNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Init()
		{
			// Fetched once here, so Update needs Init to have run first.
			m_activate = Target.Get<Interfaces.IActivate>();
		}

		public override void Cancel()
		{

		}

		public override OperationResult Update(float deltaTime)
		{
			m_activate.Activate();

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
