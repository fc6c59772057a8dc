// Stand-in for the Unity.Entities.LowLevel.Unsafe namespace, which four files import and use nothing from.
namespace Unity.Entities.LowLevel.Unsafe
{
    internal static class NamespaceMarker
    {
    }
}
