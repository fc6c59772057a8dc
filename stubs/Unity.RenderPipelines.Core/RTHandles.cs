// Stand-in for UnityEngine.Rendering.RTHandles: allocates screen-scaled render target handles (textures that are never rendered into).
using UnityEngine.Experimental.Rendering;

namespace UnityEngine.Rendering
{
    public static class RTHandles
    {
        public static RTHandle Alloc(Vector2 scaleFactor, int slices = 1, DepthBits depthBufferBits = DepthBits.None, GraphicsFormat colorFormat = GraphicsFormat.None,
            FilterMode filterMode = FilterMode.Point, TextureDimension dimension = TextureDimension.Tex2D, bool enableRandomWrite = false, bool useMipMap = false,
            bool useDynamicScale = false, string name = "")
        {
            // The size is taken from Screen once; Unity's RTHandles follow the system's reference
            // size as it changes. Slices and dimension are ignored.
            var rt = new RenderTexture((int)(Screen.width * scaleFactor.x), (int)(Screen.height * scaleFactor.y), (int)depthBufferBits, colorFormat)
            {
                filterMode = filterMode,
                enableRandomWrite = enableRandomWrite,
                useMipMap = useMipMap,
                name = name
            };
            return new RTHandle(rt);
        }
    }
}
