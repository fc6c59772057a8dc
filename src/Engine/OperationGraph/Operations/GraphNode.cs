/*
 * Runs a nested operation graph built from the config for the same target, forwarding Init, Update
 * and Cancel to it.
 */
using Engine.OperationGraph;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;

namespace Engine.OperationGraph.Operations
{
	public class GraphNode : BaseOperationNode<GraphNodeConfig>
	{
		private BaseOperationGraph m_graph;
        
		public GraphNode(OperationObject operationObject, GraphNodeConfig config) : base(operationObject, config)
		{
		}

		public override void Init()
		{
			m_graph = Config.GraphConfig.Create( Target );
			m_graph.Init();
		}

		public override OperationResult Update(float deltaTime)
		{
			// A true result from the nested graph maps to RUNNING and false to SUCCESS, so this
			// node never reports FAILED and skips Config.Debug.
			if (m_graph.Update(deltaTime))
			{
				return OperationResult.RUNNING;
			}

			return OperationResult.SUCCESS;
		}

		public override void Cancel()
		{
			m_graph.Cancel();
		}
	}
}
