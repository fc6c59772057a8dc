// Stand-in for UnityEngine.Rendering.GraphicsSettings: the active render pipeline asset (none is loaded here).
namespace UnityEngine.Rendering
{
    public static class GraphicsSettings
    {
        public static RenderPipelineAsset currentRenderPipeline { get; }
    }
}
