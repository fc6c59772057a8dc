// Stand-in for the Unity.Burst.Intrinsics namespace, which three files import and use nothing from.
namespace Unity.Burst.Intrinsics
{
    internal static class NamespaceMarker
    {
    }
}
