/*
 * Empty marker interface in the graph runtime; it declares no members.
 */
namespace Engine.NGraph.Runtime
{
    public interface IConst
    {
    }
}
