// Stand-in for UnityEngine.Rendering.CoreUtils: render pipeline helpers; nothing is drawn.
namespace UnityEngine.Rendering
{
    public static class CoreUtils
    {
    }
}
