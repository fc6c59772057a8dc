// Stand-in for the Unity.Transforms.Generic namespace, which one file imports and uses nothing from.
namespace Unity.Transforms.Generic
{
    internal static class NamespaceMarker
    {
    }
}
