// Stand-in for UnityEngine.TrailRenderer: draws a trail; nothing is drawn here.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
    }
}
