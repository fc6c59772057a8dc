// Stand-in for UnityEngine.Rendering.DepthState: depth test settings.
namespace UnityEngine.Rendering
{
    public struct DepthState
    {
        public DepthState(bool writeEnabled = true, CompareFunction compareFunction = CompareFunction.Less)
        {
            this.writeEnabled = writeEnabled;
            this.compareFunction = compareFunction;
        }

        public bool writeEnabled { get; set; }
        public CompareFunction compareFunction { get; set; }
    }
}
