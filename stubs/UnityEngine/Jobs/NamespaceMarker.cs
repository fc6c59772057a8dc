// Stand-in for the UnityEngine.Jobs namespace, which two files import and use nothing from.
namespace UnityEngine.Jobs
{
    internal static class NamespaceMarker
    {
    }
}
