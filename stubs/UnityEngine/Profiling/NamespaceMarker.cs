// Stand-in for the UnityEngine.Profiling namespace, which six files import and use nothing from.
namespace UnityEngine.Profiling
{
    internal static class NamespaceMarker
    {
    }
}
