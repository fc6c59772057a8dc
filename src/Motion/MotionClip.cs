using System.Collections.Generic;

namespace Motion
{
    /// <summary>
    /// The frames sampled from one animator state: root data and per-bone data by bone hash.
    /// </summary>
    public struct MotionClip
    {
        public int FramesCount;
        public IReadOnlyList<MotionData> RootData;
        public IDictionary<int, MotionData[]> FramesData;
    }
}
