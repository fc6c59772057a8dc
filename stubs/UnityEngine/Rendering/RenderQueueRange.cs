// Stand-in for UnityEngine.Rendering.RenderQueueRange: a range of render queues.
namespace UnityEngine.Rendering
{
    public struct RenderQueueRange
    {
        public RenderQueueRange(int lowerBound, int upperBound)
        {
            this.lowerBound = lowerBound;
            this.upperBound = upperBound;
        }

        public static RenderQueueRange all => new RenderQueueRange(0, 5000);
        public static RenderQueueRange transparent => new RenderQueueRange(2501, 5000);

        public int lowerBound { get; set; }
        public int upperBound { get; set; }
    }
}
