// Stand-in for UnityEngine.Rendering.HighDefinition.HDRenderPipelineAsset: HDRP's settings asset.
namespace UnityEngine.Rendering.HighDefinition
{
    public sealed class HDRenderPipelineAsset : RenderPipelineAsset
    {
    }
}
