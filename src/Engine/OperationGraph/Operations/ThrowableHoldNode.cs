/*
 * Chain node that calls Hold on the target's IThrowable component during Update and reports
 * SUCCESS in the same call.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class ThrowableHoldNode : BaseChainOperationNode
	{
		private Interfaces.IThrowable m_object;

		public ThrowableHoldNode(OperationObject operationObject, ThrowableHoldNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Init()
		{
			// Resolved once here; Update uses the cached reference, so Init must come first.
			m_object = Target.Get<Interfaces.IThrowable>();
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			m_object.Hold();
            
			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
