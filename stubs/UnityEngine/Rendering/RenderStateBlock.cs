// Stand-in for UnityEngine.Rendering.RenderStateBlock: render state overrides.
namespace UnityEngine.Rendering
{
    public struct RenderStateBlock
    {
    }
}
