// Stand-in for the Unity.Rendering namespace of the Hybrid Renderer package, which one file imports and uses nothing from.
namespace Unity.Rendering
{
    internal static class NamespaceMarker
    {
    }
}
