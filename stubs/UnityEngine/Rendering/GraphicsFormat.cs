// Stand-in for UnityEngine.Experimental.Rendering.GraphicsFormat: texel formats.
namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat
    {
        None = 0,
        R16G16_UNorm = 29
    }
}
