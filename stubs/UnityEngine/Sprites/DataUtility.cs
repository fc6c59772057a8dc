// Stand-in for UnityEngine.Sprites.DataUtility: a sprite's UV rectangles and padding; nothing is packed here, so a sprite covers its whole texture.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        public static Vector4 GetOuterUV(Sprite sprite) => new Vector4(0f, 0f, 1f, 1f);

        public static Vector4 GetInnerUV(Sprite sprite) => new Vector4(0f, 0f, 1f, 1f);

        public static Vector4 GetPadding(Sprite sprite) => Vector4.zero;
    }
}
