// Stand-in for UnityEngine.Sprite: a rectangle of a texture with a pivot; its quad and UVs are computed, nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private const float PIXELS_PER_UNIT = 100f;

        private Vector2 m_Pivot;

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector4 border => default;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, m_Pivot = pivot };
        }

        public Vector2[] vertices
        {
            get
            {
                float left = -m_Pivot.x * rect.width / PIXELS_PER_UNIT;
                float bottom = -m_Pivot.y * rect.height / PIXELS_PER_UNIT;
                float right = left + rect.width / PIXELS_PER_UNIT;
                float top = bottom + rect.height / PIXELS_PER_UNIT;
                // Always the rect's four corners; Unity's default Tight mesh from Sprite.Create
                // can fit more vertices around opaque pixels.
                return new[] { new Vector2(left, top), new Vector2(right, top), new Vector2(left, bottom), new Vector2(right, bottom) };
            }
        }

        public Vector2[] uv
        {
            get
            {
                Vector4 o = Sprites.DataUtility.GetOuterUV(this);
                return new[] { new Vector2(o.x, o.w), new Vector2(o.z, o.w), new Vector2(o.x, o.y), new Vector2(o.z, o.y) };
            }
        }
    }
}
