// Stand-in for TMPro.TMP_Text: the text and its font settings, kept as set; formatting is ignored and nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text;

        [SerializeField]
        protected float m_fontSize = 36f;

        [SerializeField]
        protected FontStyles m_fontStyle = FontStyles.Normal;

        [SerializeField]
        protected bool m_isRichText = true;

        [SerializeField]
        protected Material m_sharedMaterial;

        public virtual string text
        {
            get => m_text;
            set
            {
                if (m_text == value)
                {
                    return;
                }
                m_text = value;
                SetVerticesDirty();
            }
        }

        public float fontSize
        {
            get => m_fontSize;
            // Only stored; TextMeshPro also marks the mesh and layout dirty on a change.
            set => m_fontSize = value;
        }

        public FontStyles fontStyle
        {
            get => m_fontStyle;
            set => m_fontStyle = value;
        }

        public bool richText
        {
            get => m_isRichText;
            set => m_isRichText = value;
        }

        public Material fontSharedMaterial
        {
            get => m_sharedMaterial;
            set
            {
                m_sharedMaterial = value;
                SetMaterialDirty();
            }
        }

        /// <summary>
        /// Preferred sizes are always zero here, since no text is laid out; TextMeshPro measures
        /// the text with its font.
        /// </summary>
        public float preferredWidth => 0f;

        public float preferredHeight => 0f;

        public Vector2 GetPreferredValues(string text, float width, float height) => Vector2.zero;

        public float alpha
        {
            get => color.a;
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, bool syncTextInputBox = true)
        {
            text = sourceText;
        }
    }
}
