/*
 * Chain node that fetches the target's ICapacity component in Init; its Update returns SUCCESS
 * through Config.Debug each time it runs.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class ResetCapacityNode : BaseChainOperationNode
	{
		private Interfaces.ICapacity m_capacity;
        
		public ResetCapacityNode(OperationObject operationObject, ResetCapacityNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Init()
		{
			m_capacity = Target.Get<Interfaces.ICapacity>();
		}

		public override void Cancel()
		{
			
		}

		public override OperationResult Update(float deltaTime)
		{
			// No waiting or condition: the first Update already succeeds.
			return Config.Debug(OperationResult.SUCCESS);
		}
	}
}
