// Stand-in for UnityEngine.Rendering.TextureXR: XR texture array settings; there is no XR here, so one 2D slice.
namespace UnityEngine.Rendering
{
    public static class TextureXR
    {
        public static int slices => 1;
        public static TextureDimension dimension => TextureDimension.Tex2D;
    }
}
