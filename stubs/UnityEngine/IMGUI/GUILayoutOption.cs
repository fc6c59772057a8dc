// Stand-in for UnityEngine.GUILayoutOption: a layout option.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }
}
