// Stand-in for UnityEngine.Rendering.DepthState: depth test settings.
namespace UnityEngine.Rendering
{
    public struct DepthState
    {
    }
}
