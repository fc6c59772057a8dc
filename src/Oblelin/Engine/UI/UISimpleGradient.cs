/*
 * Draws a left-to-right gradient across the rect's full width. Key times from both gradients are
 * gathered, sorted and deduplicated, then padded with 0 and 1 so the strip spans the rect edge to
 * edge. Each key adds a bottom and a top vertex at x = xMin + time × width, colored from the
 * blended gradients. Each pair of adjacent keys is joined by two triangles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class UISimpleGradient : UIGradientBase
    {
        private Color EvaluateColor(float time)
        {
            // m_lerper blends from the primary gradient (0) to the secondary (1); the caller
            // applies the Graphic's tint.
            if(m_useSecondaryGradient)
            {
                return Color.Lerp(m_gradient.Evaluate(time), m_secondaryGradient.Evaluate(time), m_lerper);
            }
            else
            {
                return m_gradient.Evaluate(time);
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var rect = rectTransform.rect;
            vh.Clear();

            List<float> keys = new List<float>();
            foreach(var color in m_gradient.colorKeys)
            {
                keys.Add(color.time);
            }
            foreach(var alpha in m_gradient.alphaKeys)
            {
                keys.Add(alpha.time);
            }
            
            if(m_useSecondaryGradient)
            {
                foreach(var color in m_secondaryGradient.colorKeys)
                {
                    keys.Add(color.time);
                }            
                foreach(var alpha in m_secondaryGradient.alphaKeys)
                {
                    keys.Add(alpha.time);
                }
            }
            // Truncating the scaled difference to int makes keys closer than 0.0001 compare as
            // equal.
            keys.Sort((a, b) => (int)((a - b) * 10000));

            for(int i = 0; i < keys.Count - 1; i++)
            {
                if(keys[i+1] == keys[i])
                {
                    keys.RemoveAt(i + 1);
                }
            }
            
            // Adds the edge times so the strip begins exactly at the left edge and ends at the
            // right.
            if(keys[0] > 0)
            {
                keys.Insert(0, 0);
            }
            if(keys[keys.Count - 1] < 1)
            {
                keys.Add(1);
            }

            // Without a sprite, every UV stays (0,0) and samples a single texel of the white
            // texture.
            var uv_range = Vector4.zero;
            if(m_sprite != null)
            {
                uv_range = UnityEngine.Sprites.DataUtility.GetOuterUV(m_sprite);
            }
            
            for(int i = 0; i < keys.Count; i++)
            {
                // This equals the rect's bottom edge: a pivot y of 0.5 and a height of 100 give an
                // origin of -50 and a top of 50.
                var origin = -rectTransform.pivot.y * rect.height;
                var key = keys[i];
                
                var color = EvaluateColor(key) * this.color;

                var x = rect.xMin + key * rect.width;

                // Spreads the key time across the sprite's outer UV range horizontally; the bottom
                // vertex takes the minimum v and the top vertex the maximum.
                var u = uv_range.x + key * (uv_range.z - uv_range.x);
                vh.AddVert(new Vector3(x, origin), color, new Vector2(u, uv_range.y));
                vh.AddVert(new Vector3(x, rect.height + origin), color, new Vector4(u, uv_range.w));
            }

            for(int i = 0; i < keys.Count - 1; i++)
            {
                // Key i owns vertices 2i (bottom) and 2i+1 (top), so these two triangles fill the
                // quad between key i and key i+1.
                var b = i * 2;
                vh.AddTriangle(b, b + 1, b + 2);
                vh.AddTriangle(b + 2, b + 1, b + 3);
            }
        }

    }
}
