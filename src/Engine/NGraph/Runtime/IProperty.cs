/*
 * Empty marker interface; it declares no members for implementers.
 */
namespace Engine.NGraph.Runtime
{
    public interface IProperty
    {
    }
}
