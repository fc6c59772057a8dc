// Stand-in for UnityEngine.Rendering.ScriptableRenderContext: the render pipeline's context; nothing is submitted.
namespace UnityEngine.Rendering
{
    public struct ScriptableRenderContext
    {
    }
}
