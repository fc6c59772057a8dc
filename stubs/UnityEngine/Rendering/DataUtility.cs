// Stand-in for UnityEngine.Sprites.DataUtility: a sprite's UV rectangles in its texture and its packing padding (sprites are not packed here, so no padding).
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            Rect rect = sprite.rect;
            Texture2D texture = sprite.texture;
            float w = texture != null && texture.width > 0 ? texture.width : 1f;
            float h = texture != null && texture.height > 0 ? texture.height : 1f;
            return new Vector4(rect.xMin / w, rect.yMin / h, rect.xMax / w, rect.yMax / h);
        }

        public static Vector4 GetInnerUV(Sprite sprite)
        {
            Vector4 outer = GetOuterUV(sprite);
            Vector4 border = sprite.border;
            Texture2D texture = sprite.texture;
            float w = texture != null && texture.width > 0 ? texture.width : 1f;
            float h = texture != null && texture.height > 0 ? texture.height : 1f;
            return new Vector4(outer.x + border.x / w, outer.y + border.y / h, outer.z - border.z / w, outer.w - border.w / h);
        }

        public static Vector4 GetPadding(Sprite sprite) => Vector4.zero;
    }
}
