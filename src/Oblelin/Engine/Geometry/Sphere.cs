/*
 * Sphere value with a ray hit test and conversions between world points and angles about its
 * centre.
 */
using System;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Engine.Geometry
{
    [Serializable]
    public struct Sphere
    {
        public Vector3 Position;
        public float Radius;

        public Sphere(Vector3 position, float radius)
        {
            Position = position;
            Radius = radius;
        }

        public bool Raycast(Ray ray, out Vector3 hitPoint)
        {
            var v = ray.origin - Position;
            // Quadratic discriminant for the ray's unit-length direction. A negative value means
            // the ray's line misses the sphere; otherwise the hit uses the nearer root.
            var depth = Mathf.Pow(Vector3.Dot(ray.direction, v), 2) - (v.sqrMagnitude - Radius * Radius);

            if (depth >= 0)
            {
                var dist = -Vector3.Dot(ray.direction, v) - Mathf.Sqrt(depth);

                hitPoint = ray.GetPoint(dist);
                return true;
            }

            // On a miss the out value is set to the centre, so it is assigned on both paths.
            hitPoint = Position;
            return false;
        }

        public Vector2 ToSphericalCoordinates(Vector3 position)
        {
            var relativeWorld = position - Position;

            var r = Radius;
            // theta is the azimuth from +Z toward +X, and phi is the angle from +Y. phi divides by
            // Radius rather than the point's own distance, so it fits points on the surface.
            var theta = Mathf.Atan2(relativeWorld.x, relativeWorld.z);
            var phi = Mathf.Acos(relativeWorld.y / r);

            return new Vector2(phi, theta);
        }

        public Vector2 ToSphericalDegreeCoordinates(Vector3 position)
        {
            return ToSphericalCoordinates(position) * 57.295776f;
        }

        public Vector3 GetPoint(Vector2 sphericalCoordinates)
        {
            return Position + sphericalCoordinates.ToSphericVector() * Radius;
        }

        public float Distance(Vector2 A, Vector2 B)
        {
            var v1 = A.ToSphericVector();
            var v2 = B.ToSphericVector();

            // Clamping keeps Acos defined when rounding pushes the dot slightly past ±1. The
            // result is in degrees and does not use Radius.
            return Mathf.Acos(Mathf.Clamp(Vector3.Dot(v1, v2), -1f, 1f)) * Mathf.Rad2Deg;
        }
    }
}
