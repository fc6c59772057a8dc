// Stand-in for UnityEngine.Rendering.RendererListDesc: what a renderer list should hold.
namespace UnityEngine.Rendering
{
    public struct RendererListDesc
    {
    }
}
