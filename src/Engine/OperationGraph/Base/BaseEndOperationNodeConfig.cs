/*
 * Config base for end nodes; it adds no successor configs.
 */
namespace Engine.OperationGraph.Base
{
    public abstract class BaseEndOperationNodeConfig: BaseOperationNodeConfig, IEndOperationNodeConfig
    {
    }
}
