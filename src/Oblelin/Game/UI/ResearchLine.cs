/*
 * Builds a UI mesh that connects Source to Destination. The mesh runs vertically from Source, jogs
 * horizontally at mid-height and runs vertically into Destination, and it can be smoothed by curve
 * beveling. A 180-degree arc is drawn at Source and a circle at Destination. Setting either
 * endpoint through its property marks the vertices dirty, so Unity rebuilds the mesh through
 * OnPopulateMesh.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine.Geometry;
    using Oblelin.Engine.UI;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class ResearchLine : MaskableGraphic
    {
        [SerializeField] private Color m_borderColor = Color.white;
        [SerializeField] private float m_thickness= 1f;
        [SerializeField] private float m_fade = 1f;
        [SerializeField] private float m_circleRadius = 5f;
        [SerializeField] private float m_circleFade = 1f;
        /// <summary>
        /// Min(3) keeps at least three segments for the arc and the circle.
        /// </summary>
        [SerializeField, Min(3)] private int m_circleResolution = 24;
        [SerializeField] private float m_bevel = 4f;
        [SerializeField] private float m_bevelForce = 1f;
        [SerializeField] private int m_bevelCount = 3;
        [SerializeField] private bool m_curvify = false;

        /// <summary>
        /// Set through the Source and Destination properties, for example by
        /// ResearchLineView.SetLinePosition.
        /// </summary>
        private Vector2 m_source;
        private Vector2 m_destination;

        public Vector2 Source {
            get => m_source;
            set {
                m_source = value;
                SetVerticesDirty();
            }
        }
        public Vector2 Destination {
            get => m_destination;
            set {
                m_destination = value;
                SetVerticesDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            // Spans are absolute values, and the direction vectors carry the sign; distanceLenght
            // is vertical and distanceLenghtH horizontal.
            float distanceLenght = Mathf.Abs(Destination.y - Source.y);

            // When both points share a y, normalized gives a zero vector, so every vertical offset
            // collapses onto the endpoints.
            Vector2 directionVertical = new Vector2(0f, (Destination.y - Source.y)).normalized;
            Vector2 directionHorizontal = new Vector2((Destination.x - Source.x), 0f).normalized;
            float distanceLenghtH = Mathf.Abs(Destination.x - Source.x);

            float modBevel = Mathf.Min(m_bevel, distanceLenghtH / 2f);
            // Distance from each end to where the bevel starts: half the vertical span minus the
            // full bevel, so a span of 100 with a bevel of 4 gives 46.
            float halfVerticalLength = distanceLenght / 2f - m_bevel;

            Vector3[] points = null;

            // If the horizontal gap is at most twice the bevel (a gap of 6 with a bevel of 4),
            // four points are used and the middle segment is a single diagonal between the two
            // bevel starts; otherwise six points are used.
            if (m_bevel >= distanceLenghtH / 2f) {
                points = new Vector3[4];
                points[0] = Source;
                points[1] = Source + directionVertical * halfVerticalLength;
                points[2] = Destination - directionVertical * halfVerticalLength;
                points[3] = Destination;
            }
            else {
                points = new Vector3[6];
                points[0] = Source;
                // bevel
                points[1] = Source + directionVertical * halfVerticalLength;
                // Midline point shifted toward Destination by the bevel, so segment 1 to 2 is the
                // bevel corner. For Source (0,0), Destination (100,100) and bevel 4 the points are
                // (0,0), (0,46), (4,50), (96,50), (100,54), (100,100).
                var calc = Source + (directionVertical * (distanceLenght / 2f)) + (directionHorizontal * Mathf.Min(m_bevel, distanceLenghtH / 2f));
                points[2] = calc;
                points[3] = Destination - directionVertical * (distanceLenght / 2f) - directionHorizontal * Mathf.Min(m_bevel, distanceLenghtH / 2f);
                // bevel
                points[4] = Destination - directionVertical * halfVerticalLength;
                points[5] = Destination;
            }

            if (m_curvify) {
                // m_bevelForce and m_bevelCount only matter on this path; the returned sequence is
                // turned back into an array for DrawPath.
                points = CurveUtils.Bevel(points, m_bevelForce, m_bevelCount).Select(info => info).ToArray();
            }
            // color is the Graphic's own colour, which ResearchLineView switches between its
            // locked and unlocked colours; the border colour and fade come from the serialized
            // fields.
            UIDrawUtility.DrawPath(vh, points, color, m_borderColor, m_thickness, m_fade);
            // The cap at Source uses half the line thickness and half the fade, starts at -90
            // degrees and sweeps 180.
            UIDrawUtility.DrawArc(vh, color, m_borderColor, Source, m_circleResolution, m_thickness*0.5f, m_fade*0.5f, -90f, 180f);
            UIDrawUtility.DrawCircle(vh, color, m_borderColor, Destination, m_circleResolution, m_circleRadius, m_circleFade);
        }
    }
}
