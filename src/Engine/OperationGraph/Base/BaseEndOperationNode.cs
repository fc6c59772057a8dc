/*
 * Node base for a final step: under SimpleGraph, any result other than RUNNING ends the graph.
 */
namespace Engine.OperationGraph.Base
{
    public abstract class BaseEndOperationNode : BaseOperationNode<BaseEndOperationNodeConfig>
    {
        protected BaseEndOperationNode(OperationObject operationObject, BaseEndOperationNodeConfig config) : base(operationObject, config)
        {
        }
    }
}
