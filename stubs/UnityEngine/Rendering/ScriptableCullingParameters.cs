// Stand-in for UnityEngine.Rendering.ScriptableCullingParameters: what a cull should keep; nothing is culled here.
namespace UnityEngine.Rendering
{
    public struct ScriptableCullingParameters
    {
        public uint cullingMask { get; set; }
        public Matrix4x4 cullingMatrix { get; set; }
        public CullingOptions cullingOptions { get; set; }

        public void SetCullingPlane(int index, Plane plane)
        {
        }
    }
}
