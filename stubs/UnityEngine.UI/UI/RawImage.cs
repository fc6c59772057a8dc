// Stand-in for UnityEngine.UI.RawImage: a Graphic showing a texture; texture and uv rect are kept as set.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        [SerializeField]
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get => m_Texture;
            set
            {
                if (m_Texture == value)
                {
                    return;
                }
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        public Rect uvRect
        {
            get => m_UVRect;
            set
            {
                m_UVRect = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// With no texture set, this gives the white texture; Unity tries the material's main
        /// texture first.
        /// </summary>
        public override Texture mainTexture => m_Texture != null ? m_Texture : s_WhiteTexture;
    }
}
