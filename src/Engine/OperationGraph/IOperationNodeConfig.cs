/*
 * Empty interface that IEndOperationNodeConfig extends; declares no members.
 */
namespace Engine.OperationGraph
{
    public interface IOperationNodeConfig
    {
    }
}
