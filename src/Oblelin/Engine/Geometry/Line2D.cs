/*
 * Directed segment from Start to End with 2D helpers for projection, side tests and intersection.
 * They work with the parameter along the line, which is 0 at Start and 1 at End. They also use the
 * 2D cross product CrossAnalog, whose sign gives orientation and whose zero means parallel.
 */
using UnityEngine;

namespace Oblelin.Engine.Geometry
{

    public struct Line2D
    {
        public Vector2 Start;
        public Vector2 End;

        public Vector2 LineVector => End - Start;
        public Vector2 Direction => LineVector.normalized;
        public float Length => LineVector.magnitude;

        public bool TryProject(Vector2 point, out Vector2 projectedPoint)
        {
            // q is the projection parameter. The returned point lies on the infinite line, and the
            // result is true only when it falls within the segment: projecting (3,1) onto
            // (0,0)-(2,0) gives (3,0) and false.
            var q = Vector2.Dot(point - Start, End - Start) / (End - Start).sqrMagnitude;
            projectedPoint = Start + (End - Start) * q;
            return q >= 0 && q <= 1;
        }

        public Line2D GetPerpendicular(float percent, float length)
        {
            var point = EvaluatePoint(percent);
            // Rotates the direction 90° counter-clockwise about Z: for (0,0)-(2,0) at percent 0.5
            // and length 2, the result runs from (1,-1) to (1,1).
            Vector2 right = Quaternion.Euler(0, 0, 90) * Direction;

            return new Line2D
            {
                Start = point - right * length / 2,
                End = point + right * length / 2
            };
        }

        public Vector2 EvaluatePoint(float percent) => Start + LineVector * percent;



        /// <summary>
        /// This function return a signed float value.
        /// If the value is 0, the point is on the line.
        /// If the value is not 0, the point is on one side or the other.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public float Side(Vector2 point)
        {
            // For (0,0)-(1,0), the point (0,1) gives -1 and (0,-1) gives 1, so points to the left
            // of the direction are negative.
            return CrossAnalog(point - Start, LineVector);
        }



        private static float CrossAnalog(Vector2 A, Vector2 B)
        {
            return A.x * B.y - A.y * B.x;
        }

        public static bool IsParallel(Line2D A, Line2D B)
        {
            // A dot of either +1 or -1 counts, so lines pointing opposite ways are still parallel.
            return Mathf.Approximately(Mathf.Abs(Vector2.Dot(A.Direction, B.Direction)), 1f);
        }

        public static bool Intersection(Line2D A, Line2D B, out Vector2 intersectionPoint)
        {
            if (IsParallel(A, B))
            {
                intersectionPoint = Vector2.zero;
                return false;
            }

            // q1 and q2 are the crossing's parameters along A and B: for A (0,0)-(2,0) and B
            // (1,-1)-(1,1) both are 0.5, giving (1,0).
            var q1 = CrossAnalog(B.Start - A.Start, B.LineVector) / CrossAnalog(A.LineVector, B.LineVector);
            var q2 = CrossAnalog(A.Start - B.Start, A.LineVector) / CrossAnalog(B.LineVector, A.LineVector);

            intersectionPoint = A.Start + q1 * A.LineVector;

            // Arbitrary bigger than basic values to handle numeric stability problems (precision in float is not good enough...)
            return q1 >= -0.01f && q1 <= 1.01f && q2 >= -0.01f && q2 <= 1.01f;
        }

        public static bool TryGetIntersection(Line2D A, Line2D B, out Vector2 intersection)
        {
            if (IsParallel(A, B))
            {
                intersection = Vector2.zero;
                return false;
            }

            // Treats both as infinite lines, so any non-parallel pair succeeds even when the
            // segments never touch.
            var q1 = CrossAnalog(B.Start - A.Start, B.LineVector) / CrossAnalog(A.LineVector, B.LineVector);
            intersection = A.Start + q1 * A.LineVector;
            return true;
        }
    }
}
