/*
 * Draws one-pixel IMGUI separator lines in a chosen colour by laying out an empty box whose
 * background is the white texture, tinted through GUI.color. The two styles are created on first
 * use and cached in static fields. Calls must happen inside a GUILayout pass.
 */
using UnityEngine;

namespace Oblelin.Engine.IMGUI
{
    public static class SeparatorLine
    {
        private static GUIStyle m_horizontalStyle;
        private static GUIStyle m_verticalStyle;

        public static GUIStyle HorizontalStyle
        {
            get
            {
                if (m_horizontalStyle == null)
                {
                    m_horizontalStyle = CreateStyle();
                    m_horizontalStyle.margin = new RectOffset(0, 0, 4, 4);
                }
                return m_horizontalStyle;
            }
        }

        public static GUIStyle VerticalStyle
        {
            get
            {
                if (m_verticalStyle == null)
                {
                    m_verticalStyle = CreateStyle();
                    m_verticalStyle.margin = new RectOffset(4, 4, 0, 0);
                    // CreateStyle sets fixedHeight to 1; resetting it to 0 lets stretchHeight fill
                    // the layout height while fixedWidth keeps the line one pixel wide.
                    m_verticalStyle.fixedHeight = 0;
                    m_verticalStyle.fixedWidth = 1;
                    m_verticalStyle.stretchHeight = true;
                }
                return m_verticalStyle;
            }
        }

        private static GUIStyle CreateStyle()
        {
            return new GUIStyle
            {
                normal =
                {
                    background = Texture2D.whiteTexture
                },
                fixedHeight = 1
            };
        }

        public static void Draw(bool horizontal, Color color)
        {
            if (horizontal)
            {
                // Saving and restoring GUI.color keeps the tint from spreading to controls drawn
                // afterwards.
                var old = GUI.color;
                GUI.color = color;
                GUILayout.Box(GUIContent.none, HorizontalStyle);
                GUI.color = old;
            }
            else
            {
                var old = GUI.color;
                GUI.color = color;
                GUILayout.Box(GUIContent.none, VerticalStyle);
                GUI.color = old;
            }
        }
    }
}
