/*
 * Node base typed to a chain config, whose success and cancel configs SimpleGraph follows once the
 * node finishes.
 */
namespace Engine.OperationGraph.Base
{
    public abstract class BaseChainOperationNode : BaseOperationNode<BaseChainOperationNodeConfig>
    {
        protected BaseChainOperationNode(OperationObject operationObject, BaseChainOperationNodeConfig config) : base(
            operationObject, config)
        {
        }
    }
}
