/*
 * Renders a ring segment of a chart between two fractions of a full turn. The segment has border
 * bands along its inner and outer edges and across its ends, a glow around it, and UVs taken from
 * an optional mask sprite. Setters and animation mark vertices dirty, and OnPopulateMesh rebuilds
 * everything. DrawGlow runs first so the slice is layered above its glow, then rings of four
 * vertices along the arc are joined into bands. Fill 0 is straight up, and filling runs clockwise.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ChartSliceUI : MaskableGraphic
    {
        [SerializeField] private Sprite m_colorMask;
        [SerializeField] private RectOffset m_maskOffset;
        [Range(0, 360)] [SerializeField] private float m_maskRotation;
        
        [SerializeField] private float m_radius;
        [SerializeField] private float m_thickness;
        [SerializeField] private float m_borderThickness;
        [SerializeField] private Color m_borderColor;
        [SerializeField] private float m_glowSize;
        [SerializeField] private bool m_fillGlow;
        [SerializeField] private Gradient m_glowGradient;

        
        [Range(0, 1)] [SerializeField] private float m_fillStart;
        [Range(0, 1)] [SerializeField] private float m_fillEnd;
        [SerializeField] private int m_resolution;

        /// <summary>
        /// With no mask sprite, the white default texture is used and the UVs span the full 0–1
        /// range.
        /// </summary>
        public override Texture mainTexture => (m_colorMask != null ? m_colorMask.texture : s_WhiteTexture);
        
        public float FillStart
        {
            get => m_fillStart;
            // Only a lower bound applies to the start; the end is pushed up so it never sits below
            // it.
            set
            {
                m_fillStart = Mathf.Max(0, value);
                m_fillEnd = Mathf.Max(m_fillStart, m_fillEnd);
                SetVerticesDirty();
            }
        }
        
        public float FillEnd
        {
            get => m_fillEnd;
            set
            {
                m_fillEnd = Mathf.Max(value, m_fillStart);
                m_fillEnd = Mathf.Min(m_fillEnd, 1);
                SetVerticesDirty();
            }
        }

        public Gradient GlowGradient
        {
            get => m_glowGradient;
            set
            {
                m_glowGradient = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Animation writes the serialized fields directly, bypassing the setters, so the mesh must
        /// be marked dirty here.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            base.OnDidApplyAnimationProperties();
            SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            
            var fillAmmount = Mathf.Max(0, m_fillEnd - m_fillStart);
            if (Mathf.Approximately(0, fillAmmount))
            {
                return;
            }
            
            // For resolution 60 and fill 0.25, this gives 15 segments of about 0.0167 of a turn
            // each, i.e. 6 degrees.
            var segments = Mathf.CeilToInt(m_resolution * fillAmmount);
            if (segments <= 0)
            {
                return;
            }
            
            var stepPrecentage = fillAmmount / segments;
            var realPrecentage = stepPrecentage * segments;
            
            var startPrecentage = m_fillStart;
            var coreRadius = m_radius;
            // The radii from the inside out are: the slice's inner edge, the end of the inner
            // border band, the start of the outer border band, and the slice's outer edge.
            var innerRadius = m_radius + m_borderThickness;
            var borderInnerRadius = m_radius + m_thickness - m_borderThickness;
            var outerRadius = m_radius + m_thickness;
            // This is the angle in degrees covering m_borderThickness of arc on that circle,
            // capped at one step and at half the fill so the inset end vertices cannot cross. For
            // border 2 at radius 52, it is 2 / (2π·52) ≈ 0.0061 of a turn, about 2.2 degrees.
            var maxBorderAngleStep = Mathf.Min(stepPrecentage, realPrecentage / 2f, m_borderThickness / (2 * Mathf.PI * innerRadius)) * 360;
            var maxInnerBorderAngleStep = Mathf.Min(stepPrecentage, realPrecentage / 2f, m_borderThickness / (2 * Mathf.PI * borderInnerRadius)) * 360;

            var rect = rectTransform.rect;
            var width = rect.width;
            var height = rect.height;

            var rectWidth = width + m_maskOffset.left + m_maskOffset.right;
            var rectHeight = height + m_maskOffset.top + m_maskOffset.bottom;
            
            var uvs = m_colorMask is null ? new Vector4(0, 0, 1, 1) : DataUtility.GetOuterUV(m_colorMask);
            // Rotates by the mask rotation, moves the origin by half the rect size, stretches to
            // the offset-enlarged rect, subtracts the left/bottom offset, normalizes, then maps
            // into the sprite's outer UVs. With width 100, left and right offsets of 10 and no
            // rotation, x 0 becomes 50 × 1.2 − 10 = 50, which is u 0.5.
            var getUv = new System.Func<Vector3, Vector2>(position =>
            {
                position = Quaternion.Euler(0, 0, m_maskRotation) * position;
                var localPosition = new Vector2(position.x + width / 2, position.y + height / 2);
                localPosition.x = localPosition.x * (rectWidth / width) - m_maskOffset.left;
                localPosition.y = localPosition.y * (rectHeight / height) - m_maskOffset.bottom;
                var p = new Vector2(localPosition.x / width, localPosition.y / height);
                p.x = uvs.x + (uvs.z - uvs.x) * p.x;
                p.y = uvs.y + (uvs.w - uvs.y) * p.y;
                return p;
            });
            
            // A full ring has no ends, so the end caps and the inset border vertices are skipped.
            var fullCircle = Mathf.Approximately(fillAmmount, 1);
            
            DrawGlow(vh, segments);
            
            // Indices start after the glow's vertices, and each step adds exactly four, so step s
            // begins at startIndex + 4s.
            var startIndex = vh.currentVertCount;
            for (int step = 0; step <= segments; step++)
            {
                //calculate position
                var angle = -(startPrecentage + stepPrecentage * step) * 360;
                var rotation = Quaternion.Euler(0, 0, angle);

                // At the first and last step, the inner vertices are pulled into the slice by the
                // border angle, so the coloured interior stops short of each end and the border
                // wraps across it.
                var rotationInnerBorder = fullCircle ? rotation :
                    step == 0 ? Quaternion.Euler(0, 0, angle - maxBorderAngleStep) :
                    step == segments ? Quaternion.Euler(0, 0, angle + maxBorderAngleStep) :
                    rotation;
                
                var rotationBorderInner = fullCircle ? rotation :
                    step == 0 ? Quaternion.Euler(0, 0, angle - maxInnerBorderAngleStep) :
                    step == segments ? Quaternion.Euler(0, 0, angle + maxInnerBorderAngleStep) :
                    rotation;
                
                var posCore = rotation * (Vector3.up * coreRadius);
                var posInner = rotationInnerBorder * (Vector3.up * innerRadius);
                var posInnerBorder = rotationBorderInner * (Vector3.up * borderInnerRadius);
                var posOuter = rotation * (Vector3.up * outerRadius);
                
                // Core and outer vertices take the border colour, faded by the graphic's alpha,
                // while the middle two take the main colour, so each border band blends between
                // the two.
                var borderColor = m_borderColor;
                borderColor.a *= color.a;
                
                vh.AddVert(new UIVertex() { color = borderColor, position = posCore, uv0 = getUv(posCore) });
                vh.AddVert(new UIVertex() { color = color, position = posInner, uv0 = getUv(posInner) });
                vh.AddVert(new UIVertex() { color = color, position = posInnerBorder, uv0 = getUv(posInnerBorder) });
                vh.AddVert(new UIVertex() { color = borderColor, position = posOuter, uv0 = getUv(posOuter) });

                int v = startIndex + step * 4;
                int v0 = step > 0 ? startIndex + (step - 1) * 4 : 0;
                
                // End cap: two triangles spanning the radial edge and the inset inner vertices.
                if (!fullCircle && (step == 0 || step == segments))
                {
                    vh.AddTriangle(v, v + 1, v + 3);
                    vh.AddTriangle(v + 1, v + 3, v + 2);
                }
                
                // Three quads to the previous ring: the coloured middle band, the inner border
                // band and the outer border band.
                if (step > 0)
                {
                    vh.AddTriangle(v0 + 1, v0 + 2, v + 1);
                    vh.AddTriangle(v + 1, v0 + 2, v + 2);
                    
                    vh.AddTriangle(v0, v0 + 1, v);
                    vh.AddTriangle(v, v0 + 1, v + 1);

                    vh.AddTriangle(v0 + 2, v0 + 3, v + 2);
                    vh.AddTriangle(v0 + 3, v + 2, v + 3);
                }
            }
        }

        /// <summary>
        /// Glow is drawn around the slice: arcs at its four corners, bands along the inner and
        /// outer edges over the fill range, an optional fill in the gradient's first colour across
        /// the thickness, and quads extending past both ends.
        /// </summary>
        private void DrawGlow(in VertexHelper vh, int resolution)
        {
            var startRotation = Quaternion.Euler(0f, 0f, -m_fillStart * 360);
            var endRotation = Quaternion.Euler(0f, 0f, -m_fillEnd * 360);

            var startInner = startRotation * Vector3.up * m_radius;
            var startOuter = startRotation * Vector3.up * (m_radius + m_thickness);
            
            var endsInner = endRotation * Vector3.up * m_radius;
            var endsOuter = endRotation * Vector3.up * (m_radius + m_thickness);
            
            var alphaBlend = color.a;
            
            UIDrawUtility.DrawArc(vh, m_glowGradient, startInner, 26, m_glowSize, startRotation.eulerAngles.z + 90, 90, alphaBlend);
            UIDrawUtility.DrawArc(vh, m_glowGradient, startOuter, 26, m_glowSize, startRotation.eulerAngles.z, 90, alphaBlend);
            UIDrawUtility.DrawArc(vh, m_glowGradient, endsInner, 26, m_glowSize, endRotation.eulerAngles.z - 180, 90, alphaBlend);
            UIDrawUtility.DrawArc(vh, m_glowGradient, endsOuter, 26, m_glowSize, endRotation.eulerAngles.z - 90, 90, alphaBlend);
            
            UIDrawUtility.DrawQuadArc(vh, m_glowGradient, m_fillStart * 360, m_fillEnd * 360, m_radius, m_radius - m_glowSize, resolution, alphaBlend);
            UIDrawUtility.DrawQuadArc(vh, m_glowGradient, m_fillStart * 360, m_fillEnd * 360, m_radius + m_thickness, m_radius + m_thickness + m_glowSize, resolution, alphaBlend);

            if (m_fillGlow)
            {
                UIDrawUtility.DrawQuadArc(vh, m_glowGradient.Evaluate(0), m_fillStart * 360, m_fillEnd * 360, m_radius, m_radius + m_thickness, resolution, alphaBlend);
            }

            // The radial direction turned counterclockwise points back past the start edge, and
            // turned clockwise it points past the end edge, so these quads extend beyond each end
            // by m_glowSize.
            var startExtend = Quaternion.Euler(0, 0, 90) * (startRotation * Vector3.up);
            var ensExtend = Quaternion.Euler(0, 0, -90) * (endRotation * Vector3.up);
            
            UIDrawUtility.DrawQuad(vh, m_glowGradient, startInner, startOuter, startOuter + startExtend * m_glowSize, startInner + startExtend * m_glowSize, alphaBlend);
            UIDrawUtility.DrawQuad(vh, m_glowGradient, endsInner, endsOuter, endsOuter + ensExtend * m_glowSize, endsInner + ensExtend * m_glowSize, alphaBlend);
        }
    }
}
