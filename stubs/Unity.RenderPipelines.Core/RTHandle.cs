// Stand-in for UnityEngine.Rendering.RTHandle: a render target handle; nothing is allocated.
namespace UnityEngine.Rendering
{
    public class RTHandle
    {
    }
}
