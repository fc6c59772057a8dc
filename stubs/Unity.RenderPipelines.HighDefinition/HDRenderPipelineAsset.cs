// Stand-in for UnityEngine.Rendering.HighDefinition.HDRenderPipelineAsset: HDRP's settings asset.
using UnityEngine.Experimental.Rendering;

namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class HDRenderPipelineAsset : RenderPipelineAsset
    {
        /// <summary>
        /// Settable here; HDRP exposes it read-only.
        /// </summary>
        public RenderPipelineSettings currentPlatformRenderPipelineSettings { get; set; }
    }

    public struct RenderPipelineSettings
    {
        public GraphicsFormat colorBufferFormat;
    }
}
