/*
 * Chain node that calls Throw on the target's IThrowable component during Update and reports
 * SUCCESS in the same call.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class ThrowableThrowNode : BaseChainOperationNode
	{
		private Interfaces.IThrowable m_object;

		public ThrowableThrowNode(OperationObject operationObject, ThrowableThrowNodeConfig config) : base(operationObject, config)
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
			m_object.Throw();
            
			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
