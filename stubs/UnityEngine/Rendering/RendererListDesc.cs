// Stand-in for UnityEngine.Rendering.RendererListDesc: what a renderer list should hold and how to draw it.
namespace UnityEngine.Rendering
{
    public struct RendererListDesc
    {
        public RendererListDesc(ShaderTagId[] passNames, CullingResults cullingResult, Camera camera)
            : this()
        {
            this.passNames = passNames;
            this.camera = camera;
        }

        public ShaderTagId[] passNames { get; }
        public Camera camera { get; }
        public SortingCriteria sortingCriteria;
        public PerObjectData rendererConfiguration;
        public RenderQueueRange renderQueueRange;
        public Material overrideMaterial;
        public bool excludeObjectMotionVectors;
        public int layerMask;
        public int overrideMaterialPassIndex;
        public RenderStateBlock? stateBlock;
    }
}
