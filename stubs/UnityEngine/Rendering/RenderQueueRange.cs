// Stand-in for UnityEngine.Rendering.RenderQueueRange: a range of render queues.
namespace UnityEngine.Rendering
{
    public struct RenderQueueRange
    {
    }
}
