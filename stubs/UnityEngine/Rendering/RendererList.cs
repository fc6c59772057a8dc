// Stand-in for UnityEngine.Rendering.RendererList: a list of renderers to draw; always empty here.
namespace UnityEngine.Rendering
{
    public struct RendererList
    {
    }
}
