// Stand-in for UnityEngine.Rendering.RenderStateBlock: render state overrides.
namespace UnityEngine.Rendering
{
    public struct RenderStateBlock
    {
        public RenderStateBlock(RenderStateMask mask)
            : this()
        {
            this.mask = mask;
        }

        public RenderStateMask mask { get; set; }
        public DepthState depthState { get; set; }
        public StencilState stencilState { get; set; }
        public int stencilReference { get; set; }
    }
}
