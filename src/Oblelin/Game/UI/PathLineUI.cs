/*
 * UI graphic that draws a path as a row of sprite dots. SetPoints stores the path, and each mesh
 * rebuild maps the points into this rect's local space, smooths them with CurveUtils.Curvify and
 * adds one quad per returned point, turned to its direction. With a reference rect, points are
 * read as coordinates in that rect and scaled into this one; otherwise only the pivot offset is
 * applied.
 */
using Oblelin.Engine.Tooling;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;
using Oblelin.Engine.Geometry;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class PathLineUI : MaskableGraphic
    {
        [SerializeField] private float m_dotSize = 16;
        [SerializeField] private float m_distanceBetweenPoint = 6;
        [SerializeField] private float m_curveDistance = 16;
        [SerializeField] private Sprite m_dotIcon;
        
        [SerializeField] private float m_rotationOffset = 0;

        [ReflectionHandle("Points")]
        private Vector3[] m_points = new Vector3[0];
        /// <summary>
        /// Scratch buffer refilled from m_points on every mesh build.
        /// </summary>
        private Vector3[] m_localPoints = new Vector3[0];
        private bool m_rectDependant;
        private Rect m_referenceRect = Rect.zero;

        public override Texture mainTexture => m_dotIcon == null ? null : m_dotIcon.texture;

        public void SetPoints(Vector3[] points, Rect? referenceRect = null)
        {
            m_points = points;
            m_localPoints = new Vector3[points.Length];
            m_rectDependant = referenceRect != null;
            if (m_rectDependant)
            {
                m_referenceRect = referenceRect.Value;
            }

            // Marks the mesh for rebuild so the new points appear on the next canvas update.
            SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            // Zero or one point draws nothing.
            if (m_points.Length <= 1)
                return;

            // Keeps the sprite's proportions: the side across the path is m_dotSize times this
            // ratio, so a 32x16 sprite at size 16 gives a 32 by 16 dot.
            var spriteRatio = m_dotIcon != null ? m_dotIcon.rect.width / m_dotIcon.rect.height : 1;
            // Sprite UV bounds as (xMin, yMin, xMax, yMax), or the full 0..1 range without a
            // sprite.
            var sprite  = m_dotIcon != null ? DataUtility.GetOuterUV(m_dotIcon) : new Vector4(0, 0, 1, 1);

            
            ComputeLocalPoints();

            var points = CurveUtils.Curvify(m_localPoints, m_distanceBetweenPoint, m_curveDistance, false);
            
            foreach (var (point, dir) in points)
            {
                AddDot(vh, point, dir.normalized, spriteRatio, sprite);
            }
        }

        /// <summary>
        /// Reallocates only when the point count changed; otherwise overwrites in place.
        /// </summary>
        private void ComputeLocalPoints()
        {
            if (m_localPoints.Length != m_points.Length)
            {
                m_localPoints = new Vector3[m_points.Length];
            }
            
            for (int i = 0; i < m_localPoints.Length; i++)
            {
                m_localPoints[i] = ToLocalPoint(m_points[i]);
            }
        }
        
        /// <summary>
        /// Maps a point into local space measured from the pivot, dropping z. With a reference rect
        /// at (100,100) of size 200x200, this rect 100x100 and pivot 0.5: (300,200) becomes
        /// (200,100), is scaled by 0.5 to (100,50), then shifted by (50,50) to (50,0).
        /// </summary>
        public Vector3 ToLocalPoint(Vector2 point)
        {
            if (m_rectDependant)
            {
                var localPointRatio = rectTransform.rect.size / m_referenceRect.size;
                point = (point - m_referenceRect.position) * localPointRatio;
            }

            point -= rectTransform.rect.size * rectTransform.pivot;
            return point;
        }
        
        /// <summary>
        /// Inverse of ToLocalPoint: with the same rects, (50,0) goes to (100,50), then (200,100),
        /// then (300,200).
        /// </summary>
        public Vector3 ToGlobalPoint(Vector2 localPoint)
        {
            localPoint += rectTransform.rect.size * rectTransform.pivot;
            if (m_rectDependant)
            {
                var localPointRatio = rectTransform.rect.size / m_referenceRect.size;
                localPoint = localPoint / localPointRatio + m_referenceRect.position;
            }

            return localPoint;
        }

        /// <summary>
        /// Builds one quad centred on the point: newDirection runs along the path with length
        /// m_dotSize, newDirection90 runs across it scaled by the sprite ratio, and
        /// m_rotationOffset turns both around z.
        /// </summary>
        private void AddDot(VertexHelper vh, Vector3 minimapPosition, Vector3 direction, float spriteRatio, Vector4 spriteRect)
        {
            var newDirection = Quaternion.Euler(0, 0, m_rotationOffset) * direction * m_dotSize;
            var newDirection90 = Quaternion.Euler(0, 0, 90) * newDirection * spriteRatio;
            
            // Index of this quad's first vertex, so the triangles address only its four new
            // vertices.
            var OFFSET_VERT = vh.currentVertCount;
            
            vh.AddVert(minimapPosition + (newDirection90 / 2 - newDirection / 2), color, new Vector2(spriteRect.x, spriteRect.y));
            vh.AddVert(minimapPosition + (newDirection90 / 2 + newDirection / 2), color, new Vector2(spriteRect.x, spriteRect.w));
            vh.AddVert(minimapPosition + (-newDirection90 / 2 + newDirection / 2), color, new Vector2(spriteRect.z, spriteRect.w));
            vh.AddVert(minimapPosition + (-newDirection90 / 2 - newDirection / 2), color, new Vector2(spriteRect.z, spriteRect.y));

            vh.AddTriangle(OFFSET_VERT, OFFSET_VERT + 1, OFFSET_VERT + 2);
            vh.AddTriangle(OFFSET_VERT + 2, OFFSET_VERT + 3, OFFSET_VERT);
        }
    }
}
