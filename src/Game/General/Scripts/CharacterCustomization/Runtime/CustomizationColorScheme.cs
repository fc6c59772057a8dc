/*
 * Holds four colors and three switches for a character part and writes them onto every material of
 * a renderer. GetColor and SetColor read and write the colors by slot. Apply turns each switch
 * into a shader keyword and pushes the four colors through cached property IDs. As a struct it is
 * copied on assignment, so a scheme changed with SetColor must be stored back where it came from
 * before it takes effect.
 */
using System;
using UnityEngine;

namespace Game.General.Scripts.CharacterCustomization.Runtime
{
    [Serializable]
    public struct CustomizationColorScheme
    {
        private const string ADDBASEMAPTOCOLOR_ON = "_ADDBASEMAPTOCOLOR_ON";
        private const string USEBASEMAP_ON = "_USEBASEMAP_ON";
        private const string USEBASEMAP2_ON = "_USEBASEMAP2_ON";

        /// <summary>
        /// The FACE_, HAIR_ and GEAR_ names are aliases that share the values 0 to 3, so every
        /// field selects one of the same four slots whatever the part; for example HAIR_2 and
        /// GEAR_2 both reach m_color2.
        /// </summary>
        [Serializable]
        public enum ColorField
        {
            COLOR_0 = 0,
            COLOR_1 = 1,
            COLOR_2 = 2,
            COLOR_3 = 3,

            FACE_SKIN = COLOR_0,
            FACE_HAIR = COLOR_1,
            FACE_EYES = COLOR_2,
            FACE_BROWS = COLOR_3,

            HAIR_0 = COLOR_0,
            HAIR_1 = COLOR_1,
            HAIR_2 = COLOR_2,
            HAIR_3 = COLOR_3,

            GEAR_0 = COLOR_0,
            GEAR_1 = COLOR_1,
            GEAR_2 = COLOR_2,
            GEAR_3 = COLOR_3
        }

        /// <summary>
        /// Looked up once for the type, so Apply does not hash the property names again for each
        /// material.
        /// </summary>
        private static readonly int COLOR_0_PPT = Shader.PropertyToID("_Color0");
        private static readonly int COLOR_1_PPT = Shader.PropertyToID("_Color1");
        private static readonly int COLOR_2_PPT = Shader.PropertyToID("_Color2");
        private static readonly int COLOR_3_PPT = Shader.PropertyToID("_Color3");

        private static readonly int ADD_BASE_COLOR_PPT = Shader.PropertyToID("_AddBaseMapToColor");
        private static readonly int USE_BASE_COLOR_PPT = Shader.PropertyToID("_UseBaseMap");
        private static readonly int USE_BASE_COLOR_TWO_PPT = Shader.PropertyToID("_UseBaseMap2");

        private static readonly Color DEFAULT_COLOR = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        [SerializeField]
        private bool m_useBaseColor;
        [SerializeField]
        private bool m_useBaseColor2;
        [SerializeField]
        private bool m_addBaseColor;
        [SerializeField]
        private Color m_color0;
        [SerializeField]
        private Color m_color1;
        [SerializeField]
        private Color m_color2;
        [SerializeField]
        private Color m_color3;

        public Color GetColor(ColorField colorField)
        {
            // Only the four slot values are valid; any other integer cast to ColorField throws.
            switch (colorField)
            {
                case ColorField.COLOR_0: return m_color0;
                case ColorField.COLOR_1: return m_color1;
                case ColorField.COLOR_2: return m_color2;
                case ColorField.COLOR_3: return m_color3;
                default: throw new ArgumentOutOfRangeException(nameof(colorField), colorField, null);
            }
        }

        public void SetColor(ColorField colorField, Color color)
        {
            switch (colorField)
            {
                case ColorField.COLOR_0:
                    m_color0 = color;
                    break;
                case ColorField.COLOR_1:
                    m_color1 = color;
                    break;
                case ColorField.COLOR_2:
                    m_color2 = color;
                    break;
                case ColorField.COLOR_3:
                    m_color3 = color;
                    break;

                default: throw new ArgumentOutOfRangeException(nameof(colorField), colorField, null);
            }
        }

        public void Apply(Renderer renderer)
        {
            // Renderer.materials hands back the renderer's own material instances, so the changes
            // below do not touch the shared material assets; the array is assigned back to the
            // renderer at the end.
            Material[] materials = renderer.materials;
            foreach (Material material in materials)
            {
                // Each flag is written to its keyword both ways, on or off, so a keyword left on
                // by an earlier Apply is cleared when the flag is now false.
                if (m_addBaseColor)
                {
                    material.EnableKeyword(ADDBASEMAPTOCOLOR_ON);
                }
                else
                {
                    material.DisableKeyword(ADDBASEMAPTOCOLOR_ON);
                }

                if (m_useBaseColor)
                {
                    material.EnableKeyword(USEBASEMAP_ON);
                }
                else
                {
                    material.DisableKeyword(USEBASEMAP_ON);
                }

                if (m_useBaseColor2)
                {
                    material.EnableKeyword(USEBASEMAP2_ON);
                }
                else
                {
                    material.DisableKeyword(USEBASEMAP2_ON);
                }

                // Every material of the renderer receives the same four colors.
                material.SetColor(COLOR_0_PPT, m_color0);
                material.SetColor(COLOR_1_PPT, m_color1);
                material.SetColor(COLOR_2_PPT, m_color2);
                material.SetColor(COLOR_3_PPT, m_color3);
            }

            renderer.materials = materials;
        }
    }
}
