/*
 * Draws a UI graphic whose color changes along the axis from A to B. Every vertex gets a time from
 * its projection onto that axis, and that time picks its color from the gradient. OnPopulateMesh
 * gathers times from both gradients' keys and from the rect's four corners. At each time it cuts
 * the rect with a line perpendicular to the axis, then joins each cut to the next with triangles.
 * The A and B setters and TweenGradient only mark the vertices dirty, so the mesh is rebuilt from
 * the current fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    using Geometry;

    [RequireComponent(typeof(CanvasRenderer))]
    public class UIDirectionalGradient : UIGradientBase
    {
        /// <summary>
        /// A is the axis end at time 0 and B the end at time 1, both in the rect's local space.
        /// </summary>
        public Vector2 A
        {
            get => m_a;
            set
            {
                m_a = value;
                SetVerticesDirty();
            }
        }

        public Vector2 B
        {
            get => m_b;
            set
            {
                m_b = value;
                SetVerticesDirty();
            }
        }

        [SerializeField]
        private Vector2 m_a = Vector2.left * 40;

        [SerializeField]
        private Vector2 m_b = Vector2.right * 40;

        /// <summary>
        /// A new Line2D is built on every access, so callers always see the current A and B.
        /// </summary>
        private Line2D Line => new Line2D { Start = m_a, End = m_b };

        /// <summary>
        /// Takes the offset from A, dots it with the line's direction and divides by the line's
        /// length. Points beyond either end give times outside 0..1.
        /// </summary>
        private float PointToTime(Vector2 point)
        {
            var line = Line;
            var rel = point - line.Start;
            var dir = line.Direction;
            return Vector2.Dot(rel, dir) / line.Length;
        }

        private Color GetVertexColor(Vector2 position)
        {
            var time = PointToTime(position);
            if(m_useSecondaryGradient)
            {
                // m_lerper blends the two gradients, from 0 (primary only) to 1 (secondary only),
                // and the Graphic's color then tints the result.
                return Color.Lerp(m_gradient.Evaluate(time), m_secondaryGradient.Evaluate(time), m_lerper) * color;
            }
            else
            {
                return m_gradient.Evaluate(time) * color;
            }
        }

        private UIVertex BuildVertex(Vector3 position)
        {
            var rect = rectTransform.rect;
            // Normalizes the position within the rect, so the rect's center maps to (0.5, 0.5).
            // With a sprite, this is then spread over the sprite's outer UV rectangle, whose x,y
            // hold the minimum and z,w the maximum.
            var uv = new Vector2((position.x - rect.xMin) / rect.width, (position.y - rect.yMin) / rect.height);
            if(m_sprite != null)
            {
                var outer = UnityEngine.Sprites.DataUtility.GetOuterUV(m_sprite);
                uv = new Vector2(Mathf.Lerp(outer.x, outer.z, uv.x), Mathf.Lerp(outer.y, outer.w, uv.y));
            }
            return new UIVertex
            {
                position = position,
                color = GetVertexColor(position),
                uv0 = uv,
            };
        }

        /// <summary>
        /// Intersects the cut with the four rect edges, refilling the passed list so one list is
        /// reused across calls.
        /// </summary>
        private List<Vector2> GetPointOnBorders(Line2D[] borders, Line2D cut, List<Vector2> points)
        {
            if(points == null)
            {
                points = new List<Vector2>();
            }
            else
            {
                points.Clear();
            }

            for(int i = 0; i < borders.Length; i++)
            {
                if(Line2D.Intersection(borders[i], cut, out var pt))
                {
                    points.Add(pt);
                }
            }

            // A cut through a corner meets both edges there and gives a near-duplicate point. The
            // closer of the three pairs is found, and one point of that pair is dropped.
            if(points.Count > 2)
            {
                var a = (points[1] - points[0]).sqrMagnitude;
                var b = (points[2] - points[1]).sqrMagnitude;
                var c = (points[0] - points[2]).sqrMagnitude;
                if(a < b && a < c)
                {
                    points.RemoveAt(1);
                }
                else if(b < a && b < c)
                {
                    points.RemoveAt(2);
                }
                else
                {
                    points.RemoveAt(0);
                }
            }
            if(points.Count > 1)
            {
                // Sorts the two points by Line.Side so that every cut lists its points in the same
                // order, which the triangle indices in OnPopulateMesh rely on.
                if(Line.Side(points[0]) > Line.Side(points[1]))
                {
                    var temp = points[0];
                    points[0] = points[1];
                    points[1] = temp;
                }
            }

            return points;
        }

        private List<float> GetKeys()
        {
            var rect = rectTransform.rect;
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
            // Corner times make the outermost cuts reach the rect's corners, so the mesh covers
            // the whole rect, not only the part between gradient keys.
            var corners = (
                tl: new Vector2(rect.xMin, rect.yMin),
                bl: new Vector2(rect.xMin, rect.yMax),
                tr: new Vector2(rect.xMax, rect.yMax),
                br: new Vector2(rect.xMax, rect.yMin)
            );
            keys.Add(PointToTime(corners.tl));
            keys.Add(PointToTime(corners.bl));
            keys.Add(PointToTime(corners.tr));
            keys.Add(PointToTime(corners.br));
            // The comparator truncates (a - b) * 10000 to an int, so keys closer than 0.0001
            // compare as equal.
            keys.Sort((a, b) => (int)((a - b) * 10000));

            for(int i = 0; i < keys.Count - 1; i++)
            {
                if(keys[i+1] == keys[i])
                {
                    keys.RemoveAt(i + 1);
                }
            }

            return keys;
        }

        private Line2D[] GetBorders()
        {
            var rect = rectTransform.rect;
            return new Line2D[]{
                new Line2D { Start = new Vector2(rect.xMin, rect.yMin), End = new Vector2(rect.xMin, rect.yMax) },
                new Line2D { Start = new Vector2(rect.xMax, rect.yMin), End = new Vector2(rect.xMax, rect.yMax) },
                new Line2D { Start = new Vector2(rect.xMin, rect.yMax), End = new Vector2(rect.xMax, rect.yMax) },
                new Line2D { Start = new Vector2(rect.xMin, rect.yMin), End = new Vector2(rect.xMax, rect.yMin) },
            };
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            var keys = GetKeys();

            var base_index = 0;
            var borders = GetBorders();

            List<Vector2> points = new List<Vector2>();
            var last_points = new List<Vector2>();
            for(int i = 0; i < keys.Count; i++)
            {
                // Builds the cut perpendicular to the axis at this key's time, passing the squared
                // rect diagonal as the second argument.
                var cut = Line.GetPerpendicular(keys[i], rectTransform.rect.size.sqrMagnitude);
                points = GetPointOnBorders(borders, cut, points);
                var current_index = vh.currentVertCount;
                for(int p = 0; p < points.Count; p++)
                {
                    vh.AddVert(BuildVertex(points[p]));
                }

                // base_index is the previous cut's first vertex and current_index this cut's
                // first. The two triangles (prev0, cur0, cur1) and (prev0, prev1, cur1) fill the
                // quad between the cuts. When this cut has a single point, the second triangle
                // uses cur0 and closes a corner.
                if(last_points.Count > 0 && points.Count > 1)
                {
                    vh.AddTriangle(base_index, current_index, current_index + 1);
                }
                if(last_points.Count > 1 && points.Count > 0)
                {
                    vh.AddTriangle(base_index, base_index + 1, points.Count == 1 ? current_index : current_index + 1);
                }

                base_index = current_index;
                // The list is copied because points is reused and refilled by the next
                // GetPointOnBorders call.
                last_points = new List<Vector2>(points);
            }
        }

        public DG.Tweening.Tween TweenGradient(Gradient target, float duration)
        {
            // Once a previous tween has reached 1, the graphic shows the secondary gradient.
            // Moving that gradient into the primary slot and restarting m_lerper at 0 keeps the
            // picture unchanged while it blends toward the target.
            m_useSecondaryGradient = true;
            m_gradient = m_secondaryGradient;
            m_secondaryGradient = target;
            m_lerper = 0f;
            // This tween changes the field and marks the vertices dirty, so the mesh is rebuilt
            // on each step.
            return DG.Tweening.DOTween.To(() => m_lerper, v => { m_lerper = v; SetVerticesDirty(); }, 1f, duration);
        }

    }
}
