/*
 * Adds the follow-up node config used for the failure outcome to a node config.
 */
using Engine.OperationGraph.Base;

namespace Engine.OperationGraph
{
    public interface IFailableChainOperationNodeConfig : IOperationNodeConfig
    {
        BaseOperationNodeConfig FailNodeConfig { get; }
    }
}
