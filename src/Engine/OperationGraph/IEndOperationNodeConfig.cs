/*
 * Marker interface extending IOperationNodeConfig without adding any members.
 */
namespace Engine.OperationGraph
{
    public interface IEndOperationNodeConfig : IOperationNodeConfig
    {
    }
}
