/*
 * Draws random 2D points inside a ring sector, either with a linearly chosen radius or with
 * density uniform over area, and offers variants that turn the result into a Vector3 through
 * ToVector3ZX.
 */
using Oblelin.Engine;
using Unity.Mathematics;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.General.Scripts.RandomUtils
{
    public static class RandomVector2Utils
    {
        public static Vector2 RandomInsideCircularRingPolar(float minRadius = 0f, float maxRadius = 1f,
            float minAngleRad = -math.PI, float maxAngleRad = math.PI)
        {
            // A uniform radius puts equal counts in each radius band, so points crowd toward the
            // inner edge relative to area.
            float radius = Random.Range(minRadius, maxRadius);
            float angle = Random.Range(minAngleRad, maxAngleRad);

            return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
        }
        public static Vector3 RandomInsideCircularRingPolarZForward(float minRadius = 0f, float maxRadius = 1f,
            float minAngleRad = -math.PI, float maxAngleRad = math.PI)
        {
            return RandomInsideCircularRingPolar(minRadius, maxRadius, minAngleRad, maxAngleRad).ToVector3ZX();
        }

        public static Vector2 RandomInsideCircularRingOrtho(float minRadius = 0f, float maxRadius = 1f,
            float minAngleRad = -math.PI, float maxAngleRad = math.PI)
        {
            float minRadiusSqr = minRadius * minRadius;
            // Interpolating between squared radii and then taking the root makes density uniform
            // over area: with min 0, max 1 and Random.value 0.25, the radius is 0.5, so a quarter
            // of the points land in the inner quarter of the area.
            float radius = Mathf.Sqrt((maxRadius * maxRadius - minRadiusSqr) * Random.value + minRadiusSqr);
            float angle = Random.Range(minAngleRad, maxAngleRad);

            return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
        }
        public static Vector3 RandomInsideCircularRingOrthoZForward(float minRadius = 0f, float maxRadius = 1f,
            float minAngleRad = -math.PI, float maxAngleRad = math.PI)
        {
            return RandomInsideCircularRingOrtho(minRadius, maxRadius, minAngleRad, maxAngleRad).ToVector3ZX();
        }
    }
}
