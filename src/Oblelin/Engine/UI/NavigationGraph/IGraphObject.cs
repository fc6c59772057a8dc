/*
 * Exposes an object's navigation Graph and its Unity context object.
 */
namespace Oblelin.Engine.UI.NavigationGraph
{
    public interface IGraphObject
    {
        Graph Graph { get; }
        UnityEngine.Object Context { get; }
    }
}
