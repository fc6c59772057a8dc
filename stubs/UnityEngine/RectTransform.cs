// Stand-in for UnityEngine.RectTransform: the transform of a UI element.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
    }
}
