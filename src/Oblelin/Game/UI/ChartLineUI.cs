/*
 * Draws one chart marker: a dot with a soft rim on a circle of the chart's radius, at a normalized
 * angle, and a two-part leader line running out from it. CalculatePosition is the single source of
 * the three points. SetPosition stores new inputs, returns the leader's end so a label can sit
 * there, and marks vertices dirty so OnPopulateMesh rebuilds the mesh from the same points.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ChartLineUI : MaskableGraphic
    {
        [SerializeField] private float m_circleRadius = 4f;
        [SerializeField] private float m_circleFade = 1f;
        [Min(6)] [SerializeField] private int m_circleResolution = 10;
        
        [SerializeField] private float m_lineOffset = 6f;
        [SerializeField] private float m_lineLength = 12f;
        [SerializeField] private float m_lineThickness = 2f;
        [SerializeField] private float m_lineFade = 2f;

        [SerializeField] private float m_chartRadius = 80f;
        
        [Range(0f, 1f)] [SerializeField] private float m_normalizedPosition;
        
        public void SetPosition(float normalizedPosition, float radius, out Vector3 endPoint)
        {
            m_chartRadius = radius;
            m_normalizedPosition = normalizedPosition;
            CalculatePosition(out var position, out var offset, out endPoint);
            SetVerticesDirty();
        }

        /// <summary>
        /// Position 0 is straight up, and the negated angle makes positions advance clockwise. For
        /// position 0.25 and radius 80, the dot is at (80, 0). The radial segment of 12 ends at
        /// (92, 0), and since 0.25 is not above 0.5, the horizontal part of 6 runs right to (98,
        /// 0).
        /// </summary>
        private void CalculatePosition(out Vector3 center, out Vector3 horLineStart, out Vector3 horLineEnd)
        {
            var rotation = Quaternion.Euler(0f, 0f, -m_normalizedPosition * 360f);
            center = rotation * (Vector3.up * m_chartRadius);
            
            horLineStart = center + (rotation * Vector2.up * m_lineLength);
            var horLineEndDirection = m_normalizedPosition % 1f > 0.5f ? Vector3.left : Vector3.right;
            horLineEnd = horLineStart + horLineEndDirection * m_lineOffset;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            
            CalculatePosition(out var center, out var offset, out var end);
            DrawCircle(vh, center, m_circleResolution, m_circleRadius, m_circleFade);
            UIDrawUtility.DrawPath(vh, new [] { center, offset, end }, color, m_lineThickness, m_lineFade);
        }

        /// <summary>
        /// One centre vertex, then for each step a solid vertex at radius and a transparent one at
        /// radius plus fade: 1 + 2 × resolution vertices, so 21 for resolution 10 at 36 degrees per
        /// step.
        /// </summary>
        private void DrawCircle(in VertexHelper vh, Vector3 center, int resolution, float radius, float fade)
        {
            var startIndex = vh.currentVertCount;

            vh.AddVert(new UIVertex() { color = color, position = center });
            var colorTransparent = color;
            colorTransparent.a = 0;

            var angleStep = 360f / resolution;
            for (int i = 0; i < resolution; ++i)
            {
                var rotation = Quaternion.Euler(0f, 0f, i * angleStep);
                var coreVertarIndex = vh.currentVertCount;
                // Index of the next step's solid vertex; the last step wraps back to the first
                // pair so the ring closes.
                var loopedVertexIndex = (i < resolution - 1) ? coreVertarIndex + 2 : startIndex + 1;
                
                
                vh.AddVert(new UIVertex()
                {
                    color = color,
                    position = center + rotation * Vector3.up * radius
                });
                vh.AddVert(new UIVertex()
                {
                    color = colorTransparent,
                    position = center + rotation * Vector3.up * (radius + fade)
                });
                // A fan triangle to the centre, then a quad to the next pair that blends solid to
                // transparent.
                vh.AddTriangle(startIndex, coreVertarIndex, loopedVertexIndex);
                vh.AddTriangle(coreVertarIndex, coreVertarIndex + 1, loopedVertexIndex);
                vh.AddTriangle(coreVertarIndex + 1, loopedVertexIndex + 1, loopedVertexIndex);
            }
        }
    }
}
