// Stand-in for the UnityEngine.Scripting.APIUpdating namespace, which one file imports and uses nothing from.
namespace UnityEngine.Scripting.APIUpdating
{
    internal static class NamespaceMarker
    {
    }
}
