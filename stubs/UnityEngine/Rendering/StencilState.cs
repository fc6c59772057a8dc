// Stand-in for UnityEngine.Rendering.StencilState: stencil test settings.
namespace UnityEngine.Rendering
{
    public struct StencilState
    {
    }
}
