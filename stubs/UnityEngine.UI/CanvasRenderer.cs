// Stand-in for UnityEngine.CanvasRenderer: the renderer of a UI element; nothing is drawn here.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
    }
}
