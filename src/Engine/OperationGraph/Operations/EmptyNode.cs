/*
 * End node that does no work: Init and Cancel are empty and every Update returns NONE through
 * Config.Debug, not SUCCESS or RUNNING.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class EmptyNode : BaseEndOperationNode
	{
		public EmptyNode(OperationObject operationObject, EmptyNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Init()
		{
			
		}

		public override void Cancel()
		{

		}

		public override OperationResult Update(float deltaTime)
		{
			return Config.Debug(OperationResult.NONE);
		}
	}
}
