// Stand-in for UnityEngine.RenderTexture: a render target's size and settings; nothing is rendered into it.
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.ARGB32)
        {
        }

        /// <summary>
        /// The format is dropped, so graphicsFormat stays None, whereas Unity sets graphicsFormat
        /// to match it.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, GraphicsFormat format)
            : this(width, height, depth)
        {
            graphicsFormat = format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public GraphicsFormat graphicsFormat { get; set; }
        public bool enableRandomWrite { get; set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;

        public bool Create() => true;

        public void Release()
        {
        }

        /// <summary>
        /// Makes a new texture on every call, whereas Unity reuses released temporaries that have a
        /// matching size and format.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.ARGB32)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }
}
