// Stand-in for UnityEngine.Rendering.CullingResults: the result of a cull, which is always empty here.
namespace UnityEngine.Rendering
{
    public struct CullingResults
    {
    }
}
