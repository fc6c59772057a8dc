// Stand-in for UnityEngine.Rendering.RTHandles: allocates render target handles.
namespace UnityEngine.Rendering
{
    public static class RTHandles
    {
    }
}
