/*
 * Extends a node config with the follow-up node configs used on success and on cancel.
 */
using Engine.OperationGraph.Base;

namespace Engine.OperationGraph
{
    public interface IChainOperationNodeConfig : IOperationNodeConfig
    {
        BaseOperationNodeConfig SuccessNodeConfig { get; }
        BaseOperationNodeConfig CancelNodeConfig { get; }
    }
}
