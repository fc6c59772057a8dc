// Stand-in for UnityEngine.Rendering.HighDefinition.CustomPassContext: what a custom pass gets when it runs.
namespace UnityEngine.Rendering.HighDefinition
{
    public struct CustomPassContext
    {
        public ScriptableRenderContext renderContext;
        public CommandBuffer cmd;
        public HDCamera hdCamera;
        public CullingResults cullingResults;
        public RTHandle cameraColorBuffer;
        public RTHandle cameraDepthBuffer;
        public RTHandle cameraNormalBuffer;
        public MaterialPropertyBlock propertyBlock;
    }
}
