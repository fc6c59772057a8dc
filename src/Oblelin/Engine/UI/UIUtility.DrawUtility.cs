/*
 * Appends UI mesh geometry to a VertexHelper: polylines and circles with a soft border, arcs,
 * quads and ring segments, with either solid or Gradient colouring. Each method reads
 * vh.currentVertCount first and builds all triangle indices relative to it, so several shapes can
 * share one VertexHelper. A soft border is an outer band of vertices whose colour fades to a
 * border colour, which by default is the same colour with zero alpha. Gradient variants first
 * flatten the Gradient through GradientToColors into time-ordered keys, then place one vertex row
 * or ring per key and let the mesh interpolate colours between them.
 */
using Oblelin.Engine.Geometry;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Oblelin.Engine.UI
{
    public static class UIDrawUtility
    {
        /// <summary>
        /// One entry of a flattened gradient: a key time from 0 to 1 and the gradient's colour
        /// evaluated at that time.
        /// </summary>
        public struct ColorKey
        {
            public float Time;
            public Color Color;
        }

        /// <summary>
        /// The four lines parallel to one path segment: the solid edge on each side and the outer
        /// border edge beyond each of them.
        /// </summary>
        private struct ThickLine
        {
            public Line2D LeftFade;
            public Line2D Left;
            public Line2D Right;
            public Line2D RightFade;
        }

        public static void DrawPath(in VertexHelper vh, Vector3[] points, Color color, float thickness, float fade)
        {
            var borderColor = color;
            borderColor.a = 0;
            DrawPath(vh, points, color, borderColor, thickness, fade);
        }

        public static void DrawPath(in VertexHelper vh, Vector3[] points, Color color, Color borderColor, float thickness, float fade)
        {
            // These are the offsets from the centre line: solid edges sit at half the thickness
            // and border edges at half of thickness plus fade; for example, thickness 4 and fade 2
            // give ±2 and ±3, so each border band is fade/2 wide.
            var halfThicknessHalf = thickness / 2;
            var halfThicknessHalfFade = (thickness + fade) / 2;

            // create the thick lines
            var segments = new ThickLine[points.Length - 1];
            // An empty array makes the segment count above -1, and the allocation throws; a single
            // point gives no segments and draws nothing.
            for (var i = 0; i < points.Length - 1; i++)
            {
                var start = points[i];
                var end = points[i + 1];

                var direction = (end - start).normalized;
                // Rotating the unit direction by 90 degrees about Z gives the left normal in the
                // XY plane; Line2D stores Vector2 ends, so the z of the points is dropped and
                // every vertex ends up at z 0.
                var left = Quaternion.Euler(0, 0, 90) * direction;
                var right = -left;

                segments[i] = new()
                {
                    LeftFade = new() { Start = start + left * halfThicknessHalfFade, End = end + left * halfThicknessHalfFade },
                    Left = new() { Start = start + left * halfThicknessHalf, End = end + left * halfThicknessHalf },
                    Right = new() { Start = start + right * halfThicknessHalf, End = end + right * halfThicknessHalf },
                    RightFade = new() { Start = start + right * halfThicknessHalfFade, End = end + right * halfThicknessHalfFade },
                };
            }

            // create triangles
            for (var i = 0; i < segments.Length; i++)
            {
                var leftFade = segments[i].LeftFade;
                var left = segments[i].Left;
                var right = segments[i].Right;
                var rightFade = segments[i].RightFade;

                // For each segment after the first, every start point moves to where its offset
                // line meets the same offset line of the previous segment, which gives a mitred
                // join; when Line2D.TryGetIntersection reports no intersection, the start stays
                // where it is.
                if (i > 0)
                {
                    Adjust(ref leftFade.Start, leftFade, segments[i - 1].LeftFade);
                    Adjust(ref left.Start, left, segments[i - 1].Left);
                    Adjust(ref right.Start, right, segments[i - 1].Right);
                    Adjust(ref rightFade.Start, rightFade, segments[i - 1].RightFade);
                }

                // Only start cross-sections are emitted, one for each point except the last, and
                // each is stitched to the previous cross-section; the first gets no triangles
                // because nothing comes before it.
                AddLineSegment(vh, left.Start, leftFade.Start, right.Start, rightFade.Start, color, borderColor, i > 0);

                // The final segment also emits its end cross-section, so n points yield n
                // cross-sections of four vertices each; for example, two points give vertices 0 to
                // 7 and six triangles.
                if (i == segments.Length - 1)
                {
                    AddLineSegment(vh, left.End, leftFade.End, right.End, rightFade.End, color, borderColor, true);
                }
            }
        }

        /// <summary>
        /// Appends one cross-section in the order left, right, left border, right border, so the
        /// previous cross-section sits at index-4 to index-1 in the same order; the triangles fill
        /// the solid strip between the two pairs of solid edges, then the left and right border
        /// bands.
        /// </summary>
        private static void AddLineSegment(in VertexHelper vh, Vector3 left, Vector3 leftFade, Vector3 right, Vector3 rightFade, Color color, Color borderColor, bool addTriangles)
        {
            var index = vh.currentVertCount;
            vh.AddVert(new UIVertex { color = color, position = left, uv0 = Vector2.zero });
            vh.AddVert(new UIVertex { color = color, position = right, uv0 = Vector2.zero });

            var index2 = vh.currentVertCount;
            vh.AddVert(new UIVertex { color = borderColor, position = leftFade, uv0 = Vector2.zero });
            vh.AddVert(new UIVertex { color = borderColor, position = rightFade, uv0 = Vector2.zero });

            if (addTriangles)
            {
                // The solid centre quad joins the previous left and right vertices to the current
                // left and right vertices.
                vh.AddTriangle(index - 4, index, index + 1);
                vh.AddTriangle(index - 4, index + 1, index - 3);

                // left
                vh.AddTriangle(index - 4, index - 2, index);
                // index2 equals index + 2, the current left border vertex.
                vh.AddTriangle(index, index - 2, index2);

                // right
                vh.AddTriangle(index - 3, index - 1, index + 1);
                vh.AddTriangle(index + 1, index - 1, index2 + 1);
            }
        }

        private static void Adjust(ref Vector2 point, Line2D source, Line2D target)
        {
            point = Line2D.TryGetIntersection(source, target, out var sample) ? sample : point;
        }

        public static Color ApplyAlpha(this Color color, float alpha)
        {
            // Multiplies the existing alpha instead of replacing it, so 0.5 with alpha 0.5 gives
            // 0.25; Color is a struct, so the caller's value is not changed.
            color.a *= alpha;
            return color;
        }

        public static void DrawCircle(in VertexHelper vh, Color color, Vector3 center, int resolution, float radius, float fade)
        {
            var borderColor = color;
            borderColor.a = 0;
            DrawCircle(in vh, color, borderColor, center, resolution, radius, fade);
        }

        public static void DrawArc(in VertexHelper vh, Color color, Color borderColor, Vector3 center, int resolution, float radius, float fade, float startAngle, float angle)
        {
            // Adds a centre vertex, then resolution + 1 spokes, each with an inner vertex at
            // radius and an outer one at radius + fade, so both ends of the arc are included; for
            // example, angle 90 with resolution 3 puts spokes at startAngle + 0, 30, 60 and 90
            // degrees.
            var center_vert = vh.currentVertCount;
            vh.AddVert(new UIVertex { color = color, position = center });

            var angleStep = angle / resolution;
            for (var i = 0; i <= resolution; i++)
            {
                // Angles are in degrees and measured from Vector3.up; a positive Z rotation turns
                // up toward negative x.
                var rotation = Quaternion.Euler(0, 0, startAngle + i * angleStep);

                var start = vh.currentVertCount;

                vh.AddVert(new UIVertex { color = color, position = center + rotation * Vector3.up * radius, uv0 = Vector2.one / 2f });
                vh.AddVert(new UIVertex { color = borderColor, position = center + rotation * Vector3.up * (radius + fade), uv0 = Vector2.one / 2f });

                if (i > 0)
                {
                    // Each spoke after the first closes a fan triangle to the centre, then adds
                    // two triangles across the border band between this spoke (start, start + 1)
                    // and the previous one (start - 2, start - 1).
                    vh.AddTriangle(center_vert, start, start - 2);
                    vh.AddTriangle(start, start + 1, start - 2);
                    vh.AddTriangle(start + 1, start - 1, start - 2);
                }
            }
        }

        public static void DrawCircle(in VertexHelper vh, Color color, Color borderColor, Vector3 center, int resolution, float radius, float fade)
        {
            var center_vert = vh.currentVertCount;
            vh.AddVert(new UIVertex { color = color, position = center });

            // A full circle has exactly resolution spokes, with no duplicate spoke at 360 degrees;
            // the last spoke is joined back to the first instead.
            var angleStep = 360f / resolution;
            for (var i = 0; i < resolution; i++)
            {
                var rotation = Quaternion.Euler(0, 0, i * angleStep);

                var start = vh.currentVertCount;
                // end is the inner vertex of the next spoke; for the last spoke it is the first
                // spoke's inner vertex, which comes right after the centre. For example,
                // resolution 4 puts spokes at 1-2, 3-4, 5-6 and 7-8, and the spoke at 7 joins to
                // 1.
                var end = (i < resolution - 1) ? start + 2 : 1 + center_vert;

                vh.AddVert(new UIVertex { color = color, position = center + rotation * Vector3.up * radius, uv0 = Vector2.one / 2f });
                vh.AddVert(new UIVertex { color = borderColor, position = center + rotation * Vector3.up * (radius + fade), uv0 = Vector2.one / 2f });

                vh.AddTriangle(center_vert, start, end);
                vh.AddTriangle(start, start + 1, end);
                // end + 1 is the outer vertex of that next spoke, which closes the border band.
                vh.AddTriangle(start + 1, end + 1, end);
            }
        }

        public static void DrawCircle(in VertexHelper vh, Gradient gradient, Vector3 center, int resolution, float radius)
        {
            // The first key's colour goes on the centre vertex whatever its time; each spoke then
            // adds one vertex per remaining key at radius times the key's time, so keys at 0, 0.5
            // and 1 with radius 10 give vertices at 5 and 10.
            var colors = GradientToColors(gradient);
            var start = vh.currentVertCount;
            var angleStep = 360f / resolution;

            vh.AddVert(new UIVertex { color = colors[0].Color, position = center, uv0 = Vector2.one / 2f });
            for (var i = 0; i < resolution; i++)
            {
                var rotation = Quaternion.Euler(0, 0, i * angleStep);

                var center_curr = vh.currentVertCount;
                // center_next is the first ring vertex of the next spoke, and it wraps to start +
                // 1 for the last spoke.
                var center_next = i < resolution - 1 ? center_curr + colors.Count - 1 : start + 1;

                for (var j = 1; j < colors.Count; j++)
                {
                    vh.AddVert(new UIVertex { color = colors[j].Color, position = center + rotation * Vector3.up * radius * colors[j].Time, uv0 = Vector2.one / 2f });
                }

                // A fan triangle joins the centre to the innermost ring, then two triangles cover
                // each pair of neighbouring rings.
                vh.AddTriangle(start, center_next, center_curr);
                for (var j = 0; j < colors.Count - 2; j++)
                {
                    vh.AddTriangle(center_curr + j, center_next + j, center_curr + 1 + j);
                    vh.AddTriangle(center_curr + 1 + j, center_next + j, center_next + 1 + j);
                }
            }
        }

        public static void DrawArc(in VertexHelper vh, Gradient gradient, Vector3 center, int resolution, float radius, float startAngle, float angle, float alpha)
        {
            var colors = GradientToColors(gradient);
            var start = vh.currentVertCount;
            var angleStep = angle / resolution;

            var color = colors[0].Color;
            // alpha scales the centre colour and every ring colour alike.
            color.a *= alpha;
            vh.AddVert(new UIVertex { color = color, position = center, uv0 = Vector2.one / 2f });
            for (var i = 0; i <= resolution; i++)
            {
                var rotation = Quaternion.Euler(0, 0, startAngle + i * angleStep);

                var center_curr = vh.currentVertCount;
                // Each spoke holds colors.Count - 1 vertices, so this is the first vertex of the
                // previous spoke; it is only used from the second spoke on.
                var center_prev = center_curr - colors.Count + 1;
                for (var j = 1; j < colors.Count; j++)
                {
                    color = colors[j].Color;
                    color.a *= alpha;
                    vh.AddVert(new UIVertex { color = color, position = center + rotation * Vector3.up * radius * colors[j].Time, uv0 = Vector2.one / 2f });
                }

                if (i > 0)
                {
                    vh.AddTriangle(start, center_prev, center_curr);
                    for (var j = 0; j < colors.Count - 2; j++)
                    {
                        vh.AddTriangle(center_curr + j, center_curr + 1 + j, center_prev + j);
                        vh.AddTriangle(center_curr + 1 + j, center_prev + 1 + j, center_prev + j);
                    }
                }
            }
        }

        public static void DrawQuad(in VertexHelper vh, Gradient gradient, Vector3 A, Vector3 B, Vector3 C, Vector3 D, float alpha)
        {
            var colors = GradientToColors(gradient);

            // Key times interpolate along the sides A to D and B to C, and each key adds one
            // vertex on each side plus a strip back to the previous pair; keys at 0, 0.5 and 1
            // give rows at A-B, at the midpoints and at D-C. A gradient whose keys do not start at
            // 0 or end at 1 leaves the quad short of those edges.
            var dirAD = D - A;
            var dirBC = C - B;

            var start = vh.currentVertCount;
            for (var i = 0; i < colors.Count; i++)
            {
                vh.AddVert(new UIVertex { color = ApplyAlpha(colors[i].Color, alpha), position = A + dirAD * colors[i].Time, uv0 = Vector2.one / 2f });
                vh.AddVert(new UIVertex { color = ApplyAlpha(colors[i].Color, alpha), position = B + dirBC * colors[i].Time, uv0 = Vector2.one / 2f });
                if (i > 0)
                {
                    var current = start + i * 2;
                    var previous = start + (i - 1) * 2;
                    vh.AddTriangle(current + 0, current + 1, previous + 0);
                    vh.AddTriangle(previous + 0, current + 1, previous + 1);
                }
            }
        }

        /// <summary>
        /// Fills a ring segment around the local origin between radii low and high, from angle
        /// start to angle end in degrees; the angles are negated, so increasing angles turn from up
        /// toward positive x. resolution + 1 rows, each with an inner and an outer vertex, are
        /// joined by two triangles per step.
        /// </summary>
        public static void DrawQuadArc(in VertexHelper vh, Color color, float start, float end, float low, float high, int resolution, float alpha)
        {
            var step = (end - start) / resolution;
            var vert_start = vh.currentVertCount;
            for (var i = 0; i <= resolution; i++)
            {
                var angle = start + step * i;
                var left = Quaternion.Euler(0, 0, -angle) * Vector3.up * low;
                var right = Quaternion.Euler(0, 0, -angle) * Vector3.up * high;
                vh.AddVert(new UIVertex { color = ApplyAlpha(color, alpha), position = left, uv0 = Vector2.one / 2f });
                vh.AddVert(new UIVertex { color = ApplyAlpha(color, alpha), position = right, uv0 = Vector2.one / 2f });
                if (i > 0)
                {
                    var current = vert_start + i * 2;
                    var previous = vert_start + (i - 1) * 2;
                    vh.AddTriangle(current + 0, current + 1, previous + 0);
                    vh.AddTriangle(previous + 0, current + 1, previous + 1);
                }
            }
        }

        public static void DrawQuadArc(in VertexHelper vh, Gradient gradient, float start, float end, float low, float high, int resolution, float alpha)
        {
            var step = (end - start) / resolution;
            var colors = GradientToColors(gradient);
            var vert_start = vh.currentVertCount;
            for (var i = 0; i <= resolution; i++)
            {
                var angle = start + step * i;
                var left = Quaternion.Euler(0, 0, -angle) * Vector3.up * low;
                // Here right becomes the vector from the inner point to the outer point, so left +
                // Time * right places each key between the two radii; for example, low 10, high 20
                // and a key at 0.5 give radius 15.
                var right = Quaternion.Euler(0, 0, -angle) * Vector3.up * high - left;

                for (var j = 0; j < colors.Count; j++)
                {
                    vh.AddVert(new UIVertex { color = ApplyAlpha(colors[j].Color, alpha), position = left + colors[j].Time * right, uv0 = Vector2.one / 2f });
                }

                if (i > 0)
                {
                    // Each row holds one vertex per key, so rows are colors.Count vertices apart,
                    // and each pair of neighbouring keys forms a quad between this row and the
                    // previous one.
                    var current = vert_start + i * colors.Count;
                    var previous = vert_start + (i - 1) * colors.Count;
                    for (var j = 0; j < colors.Count - 1; j++)
                    {
                        vh.AddTriangle(current + j + 0, current + j + 1, previous + j + 0);
                        vh.AddTriangle(previous + j + 0, current + j + 1, previous + j + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Spreads the gradient along the angle instead of the radius: each key adds an inner and
        /// an outer vertex at start + Time * (end - start) degrees, so start 0, end 90 and a key at
        /// 0.5 give a row at 45 degrees; the curve is only as fine as the gradient's keys.
        /// </summary>
        public static void DrawGradientQuadArc(in VertexHelper vh, Gradient gradient, float start, float end, float low, float high)
        {
            var colors = GradientToColors(gradient);
            var vert_start = vh.currentVertCount;
            for (var i = 0; i < colors.Count; i++)
            {
                var angle = start + colors[i].Time * (end - start);
                var left = Quaternion.Euler(0, 0, -angle) * Vector3.up * low;
                var right = Quaternion.Euler(0, 0, -angle) * Vector3.up * high;

                vh.AddVert(new UIVertex { color = colors[i].Color, position = left, uv0 = Vector2.one / 2f });
                vh.AddVert(new UIVertex { color = colors[i].Color, position = right, uv0 = Vector2.one / 2f });
                if (i > 0)
                {
                    var current = vert_start + i * 2;
                    var previous = vert_start + (i - 1) * 2;
                    vh.AddTriangle(previous + 0, previous + 1, current + 0);
                    vh.AddTriangle(current + 0, previous + 1, current + 1);
                }
            }
        }

        /// <summary>
        /// Merges the alpha keys and colour keys into one list by time, like merging two sorted
        /// arrays: each pass takes the smaller pending time, and an exhausted array reports
        /// float.MaxValue so the other array drains. Times that Mathf.Approximately treats as equal
        /// produce a single entry. Each colour comes from gradient.Evaluate, so it combines both
        /// channels; for example, alpha keys at 0 and 1 with colour keys at 0, 0.5 and 1 yield
        /// times 0, 0.5 and 1. The result is in ascending time only when both key arrays are.
        /// </summary>
        public static List<ColorKey> GradientToColors(in Gradient gradient)
        {
            var colors = new List<ColorKey>(gradient.alphaKeys.Length + gradient.colorKeys.Length);
            int alphaIndex = 0, colorIndex = 0;
            while (alphaIndex < gradient.alphaKeys.Length || colorIndex < gradient.colorKeys.Length)
            {
                var timeAlpha = alphaIndex < gradient.alphaKeys.Length ? gradient.alphaKeys[alphaIndex].time : float.MaxValue;
                var timeColor = colorIndex < gradient.colorKeys.Length ? gradient.colorKeys[colorIndex].time : float.MaxValue;

                if (Mathf.Approximately(timeAlpha, timeColor))
                {
                    colors.Add(new ColorKey { Time = timeAlpha, Color = gradient.Evaluate(timeAlpha) });
                    alphaIndex++;
                    colorIndex++;
                }
                else if (timeAlpha < timeColor)
                {
                    colors.Add(new ColorKey { Time = timeAlpha, Color = gradient.Evaluate(timeAlpha) });
                    alphaIndex++;
                }
                else
                {
                    colors.Add(new ColorKey { Time = timeColor, Color = gradient.Evaluate(timeColor) });
                    colorIndex++;
                }
            }
            return colors;
        }
    }
}
