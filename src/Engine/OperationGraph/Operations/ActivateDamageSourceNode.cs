/*
 * Chain node that, on each Update, triggers the target's IActivateDamageSource component and
 * returns SUCCESS through Config.Debug.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class ActivateDamageSourceNode : BaseChainOperationNode
	{
		private Interfaces.IActivateDamageSource m_activate;

		public ActivateDamageSourceNode(OperationObject operationObject, ActivateDamageSourceNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Init()
		{
			// Init has to run before the first Update, since the component is only fetched here
			// and Update dereferences it.
			m_activate = Target.Get<Interfaces.IActivateDamageSource>();
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			m_activate.ActivateDamageSource();

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
