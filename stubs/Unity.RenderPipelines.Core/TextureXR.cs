// Stand-in for UnityEngine.Rendering.TextureXR: XR texture array settings (one slice here).
namespace UnityEngine.Rendering
{
    public static class TextureXR
    {
    }
}
