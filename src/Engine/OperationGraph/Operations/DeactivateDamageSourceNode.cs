/*
 * Chain node that calls DeactivateDamageSource on the target's IDeactivateDamageSource component
 * each Update and returns SUCCESS via Config.Debug.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class DeactivateDamageSourceNode : BaseChainOperationNode
	{
		private Interfaces.IDeactivateDamageSource m_object;

		public DeactivateDamageSourceNode(OperationObject operationObject, DeactivateDamageSourceNodeConfig config) :
			base(operationObject, config)
		{
		}

		public override void Init()
		{
			// Fetched once in Init; Update relies on it, so Init must precede the first Update.
			m_object = Target.Get<Interfaces.IDeactivateDamageSource>();
		}

		public override void Cancel()
		{
		}

		public override OperationResult Update(float deltaTime)
		{
			m_object.DeactivateDamageSource();

			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
