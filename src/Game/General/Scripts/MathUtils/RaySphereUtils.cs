/*
 * Finds where the line through a start point along a direction meets a sphere. It gives both
 * distances along that direction, measured from the start, and the two wrappers each return one of
 * them.
 */
namespace Game.General.Scripts.MathUtils
{
    using UnityEngine;

    public static class RaySphereUtils
    {
        /// <summary>
        /// Both outputs take this value when the line misses the sphere.
        /// </summary>
        static readonly float LINE_SPHERE_NO_CROSSING_MARKER = (float) -1e+10;

        public static void RaySphereIntersectCalculator(Vector3 rayStart, Vector3 rayDir, Vector3 sphereCenter, float sphereRadius,
            out float smallerIntersectDist, out float largerIntersectDist) {
            var sphereDir = sphereCenter - rayStart;
            var projection = Vector3.Dot(sphereDir, rayDir) / rayDir.magnitude;

            // This is r² minus the squared distance from the centre to the line. A negative value
            // means no crossing, and zero means a tangent with two equal distances.
            var a = sphereRadius * sphereRadius - sphereDir.sqrMagnitude + (projection * projection);
            if(a < 0)
            {
                smallerIntersectDist = LINE_SPHERE_NO_CROSSING_MARKER;
                largerIntersectDist = LINE_SPHERE_NO_CROSSING_MARKER;
                return;
            }

            var b = Mathf.Sqrt(a);
            smallerIntersectDist = projection - b;
            // Example: start at the origin, direction (1,0,0), centre (5,0,0) and radius 2 give
            // projection 5 and a = 4, so the distances are 3 and 7. A start inside the sphere
            // makes the smaller one negative.
            largerIntersectDist = projection + b;

        }
        
        public static float RaySphereIntersectSmallerDist(Vector3 rayStart, Vector3 rayDir, Vector3 sphereCenter, float sphereRadius) {
            RaySphereIntersectCalculator(rayStart, rayDir, sphereCenter, sphereRadius, 
                out var smallerIntersectDist, 
                out var largerIntersectDist);

            return smallerIntersectDist;
        }
        public static float RaySphereIntersectLargerDist(Vector3 rayStart, Vector3 rayDir, Vector3 sphereCenter, float sphereRadius) {
            RaySphereIntersectCalculator(rayStart, rayDir, sphereCenter, sphereRadius, 
                out var smallerIntersectDist, 
                out var largerIntersectDist);

            return largerIntersectDist;
        }
    }
}
