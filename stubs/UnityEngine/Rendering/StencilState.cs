// Stand-in for UnityEngine.Rendering.StencilState: stencil test settings.
namespace UnityEngine.Rendering
{
    public struct StencilState
    {
        public StencilState(bool enabled = true, byte readMask = 255, byte writeMask = 255, CompareFunction compareFunction = CompareFunction.Always,
            StencilOp passOperation = StencilOp.Keep, StencilOp failOperation = StencilOp.Keep, StencilOp zFailOperation = StencilOp.Keep)
        {
            this.enabled = enabled;
            this.readMask = readMask;
            this.writeMask = writeMask;
            this.compareFunction = compareFunction;
            this.passOperation = passOperation;
            this.failOperation = failOperation;
            this.zFailOperation = zFailOperation;
        }

        public bool enabled { get; set; }
        public byte readMask { get; set; }
        public byte writeMask { get; set; }
        public CompareFunction compareFunction { get; set; }
        public StencilOp passOperation { get; set; }
        public StencilOp failOperation { get; set; }
        public StencilOp zFailOperation { get; set; }
    }
}
