/*
 * Draws an arc on a LineRenderer between two transforms, with both ends on a fixed ground height
 * and a half-ellipse height profile. Setup assigns the endpoints and draws at once. OnEnable and
 * Update redraw only when both endpoints are set, and ExecuteAlways makes this run in the editor
 * too.
 */
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    [RequireComponent(typeof(LineRenderer)), ExecuteAlways]
    public class LineLogic : MonoBehaviour
    {
        [SerializeField]
        private Transform m_from;
        [SerializeField]
        private Transform m_to;

        [SerializeField]
        private float m_groundHeight = 0.0f;
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float m_curveHeightPercentage;
        [SerializeField]
        private float m_segmentSize;

        private const float EPSILON = 0.00001f;

        private LineRenderer m_lineRenderer;
        public LineRenderer LineRenderer => m_lineRenderer;

        private Vector3 m_fromPosition;
        private Vector3 m_toPosition;

        private void Awake()
        {
            m_lineRenderer = GetComponent<LineRenderer>();
        }

        public void Setup(Transform from, Transform to)
        {
            m_from = from;
            m_to = to;
            DrawLine();
        }

        private void OnEnable()
        {
            if (m_from != null && m_to != null)
            {
                DrawLine();
            }
        }

        private void DrawLine()
        {
            m_fromPosition = m_from.position;
            m_toPosition = m_to.position;
            // Both ends are set to the ground height, so the arc starts and ends on the ground
            // whatever the transforms' heights are.
            m_fromPosition.y = m_toPosition.y = m_groundHeight;

            Vector3 vectorToTarget = m_toPosition - m_fromPosition;
            Vector3 line = vectorToTarget.normalized;
            float lineLength = vectorToTarget.magnitude;

            // For example, a length of 10 with m_segmentSize 2.5 gives 4 vertices. One vertex or
            // fewer, for a very short or zero-length line, returns early and leaves the renderer's
            // previous positions in place.
            int vertexCount = Mathf.CeilToInt(lineLength / m_segmentSize);
            if (vertexCount <= 1)
            {
                return;
            }

            var positions = new Vector3[vertexCount];
            positions[0] = m_fromPosition;
            // This is the fraction of the line per step, 1/(n-1), so the last index lands exactly
            // on the far end.
            float segmentSize = 1.0f / (vertexCount - 1);

            for (int i = 1; i < vertexCount; i++)
            {
                // With 4 vertices, i=1 gives t=1/3 and x=-1/3, so curve=sqrt(8/9)≈0.943. The curve
                // is 0 at both ends and 1 at the middle, and EPSILON keeps rounding near x=1 from
                // reaching Sqrt of a negative.
                float x = (i * segmentSize) * 2.0f - 1.0f; // [-1, 1]
                float rootArgument = 1.0f - x * x;
                float curve = rootArgument <= EPSILON ? 0.0f : Mathf.Sqrt(rootArgument);
                float height = curve * m_curveHeightPercentage * lineLength;

                Vector3 point = line * (lineLength * segmentSize * i) + Vector3.up * height;
                positions[i] = m_fromPosition + point;
            }

            m_lineRenderer.positionCount = vertexCount;
            m_lineRenderer.SetPositions(positions);
        }

        private void Update()
        {
            if (m_from != null && m_to != null)
            {
                // Compares against the cached positions from the last draw, so the arc is rebuilt
                // only after an endpoint moves.
                if (m_fromPosition != m_from.position || m_toPosition != m_to.position)
                {
                    DrawLine();
                }
            }
        }
    }
}
