/*
 * Turns a polyline into smooth paths. Curvify joins consecutive points with cubic Bézier segments
 * whose control points are pushed along each point's averaged direction. It then walks those
 * segments in small parameter steps and yields points spaced a fixed distance apart along the
 * path, each paired with its unnormalized tangent. Bevel keeps the end points and replaces each
 * interior corner with a short Bézier arc. Both are lazy iterators, so no work or error happens
 * until enumeration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.Geometry
{
    public static class CurveUtils
    {
        public static IEnumerable<(Vector3, Vector3)> Curvify(Vector3[] points, float distanceBetweenPoint, float curveFactor, bool includeExtremity = false)
        {
            var dirs = new Vector3[points.Length];
            var curveForce = new float[points.Length];

            for (int i = 0; i < dirs.Length; i++)
            {
                var toPrevious = i > 0 ? points[i] - points[i - 1] : Vector3.zero;
                var toNext = i < points.Length - 1 ? points[i + 1] - points[i] : Vector3.zero;

                // direction of the curve
                dirs[i] = (toPrevious.normalized + toNext.normalized).normalized;

                // Strength is the sine of the turn angle times the smallest of curveFactor and
                // half of each neighbouring segment. A straight run gives 0, and a right angle
                // between segments of length 4 and 6 with curveFactor 3 gives min(3, 2, 3) = 2. At
                // either end one neighbour is zero, so strength is 0.
                var angleAmount = Mathf.Sin(Vector3.Angle(toPrevious.normalized, toNext.normalized) * Mathf.Deg2Rad);
                var forceMax = Mathf.Min(curveFactor, toPrevious.magnitude / 2, toNext.magnitude / 2);

                curveForce[i] = angleAmount * forceMax;
            }

            {
                var previousPoint = points[0];
                // Both values persist across segments, so the spacing carries on over each join
                // instead of restarting.
                var previousDistance = 0f;

                for (int i = 0; i < points.Length - 1; i++)
                {
                    var pointA = points[i];
                    var pointB = points[i] + dirs[i] * curveForce[i];
                    var pointC = points[i + 1] - dirs[i + 1] * curveForce[i + 1];
                    var pointD = points[i + 1];

                    var length = (pointD - pointC).magnitude + (pointC - pointB).magnitude + (pointB - pointA).magnitude;
                    // Length is estimated from the control polygon, and the sample count is twice
                    // the number of spacings that fit: length 5 with spacing 1 gives 10 steps of
                    // 0.1.
                    var precision = Mathf.CeilToInt(length / distanceBetweenPoint) * 2;
                    var step = 1f / (precision);

                    if (includeExtremity && i == 0)
                        yield return (pointA, GetDirection(pointA, pointB, pointC, pointD, 0));

                    for (int j = 0; j <= precision; j++)
                    {
                        var percent = step * j;
                        var point = GetPoint(pointA, pointB, pointC, pointD, percent);
                        var distanceToPrevious = (point - previousPoint).magnitude;

                        if (distanceToPrevious + previousDistance >= distanceBetweenPoint)
                        {
                            // Interpolates inside the last step. With spacing 1, 0.7 carried and a
                            // step of 0.5, diff is 0.3 and ratio 0.6, so the point lies 60% into
                            // the step and 0.2 carries forward.
                            var diff = distanceBetweenPoint - previousDistance;
                            var ratio = diff / distanceToPrevious;
                            var exactPercent = percent - step + step * ratio;

                            var exactPos = GetPoint(pointA, pointB, pointC, pointD, exactPercent);
                            var dir = GetDirection(pointA, pointB, pointC, pointD, exactPercent);
                            yield return (exactPos, dir);

                            previousDistance = distanceToPrevious + previousDistance - distanceBetweenPoint;
                        }
                        else
                        {
                            previousDistance += distanceToPrevious;
                        }

                        previousPoint = point;
                    }

                    if (includeExtremity && i == points.Length - 2)
                        yield return (pointD, GetDirection(pointA, pointB, pointC, pointD, 1));
                }
            }
        }

        public static IEnumerable<Vector3> Bevel(Vector3[] points, float bevelForce, int bevelCount)
        {
            yield return points[0];

            for (int i = 1; i < points.Length - 1; i++)
            {
                var toPrevious = points[i - 1] - points[i];
                var toNext = points[i + 1] - points[i];

                // Each cut stops at half an edge, so arcs at neighbouring corners can share an
                // edge without crossing.
                var forceMax = Mathf.Min(toPrevious.magnitude / 2, toNext.magnitude / 2, bevelForce);
                var start = points[i] + toPrevious.normalized * forceMax;
                var end = points[i] + toNext.normalized * forceMax;

                // Both inner control points sit on the corner, so the arc starts and ends tangent
                // to the two edges.
                var middle = points[i];

                for (int step = 0; step <= bevelCount + 1; step++)
                {
                    yield return GetPoint(start, middle, middle, end, (float)step / bevelCount);
                }
            }

            yield return points[points.Length - 1];
        }

        private static Vector3 GetPoint(Vector3 A, Vector3 B, Vector3 C, Vector3 D, float t)
        {
            t = Mathf.Clamp01(t);
            float OneMinusT = 1f - t;
            return
                OneMinusT * OneMinusT * OneMinusT * A +
                3f * OneMinusT * OneMinusT * t * B +
                3f * OneMinusT * t * t * C +
                t * t * t * D;
        }

        private static Vector3 GetDirection(Vector3 A, Vector3 B, Vector3 C, Vector3 D, float t)
        {
            t = Mathf.Clamp01(t);
            float OneMinusT = 1f - t;
            return
                3f * OneMinusT * OneMinusT * (B - A) +
                6f * OneMinusT * t * (C - B) +
                3f * t * t * (D - C);
        }
    }
}
