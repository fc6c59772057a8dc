// Stand-in for UnityEngine.Texture2D: a 2D image's size and format; it holds no pixels, so nothing is read back or encoded.
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private static Texture2D s_White;
        private static Texture2D s_Black;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        public static Texture2D whiteTexture => s_White ??= new Texture2D(4, 4);
        public static Texture2D blackTexture => s_Black ??= new Texture2D(4, 4);

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
        }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            return true;
        }

        /// <summary>
        /// Always false, and the texture is left as it is; Unity decodes PNG or JPG data into it
        /// and returns true on success.
        /// </summary>
        public bool LoadImage(byte[] data) => false;
        public byte[] EncodeToPNG() => new byte[0];
        public byte[] EncodeToJPG() => new byte[0];
    }
}
