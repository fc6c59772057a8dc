// Stand-in for UnityEngine.Rendering.RendererList: the renderers to draw for a description; nothing is drawn here.
namespace UnityEngine.Rendering
{
    public struct RendererList
    {
        public static RendererList Create(in RendererListDesc desc) => default;
    }
}
