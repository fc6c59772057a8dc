// Stand-in for UnityEngine.TrailRenderer: a trail behind a moving object; nothing is drawn or recorded.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }
}
