using System;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// A video to play, by its file in StreamingAssets.
    /// </summary>
    [Serializable]
    public class VideoData
    {
        [StreamingAssetExtensions("mp4,webm")]
        public StreamingAssetObject Stream;
    }
}
