using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Util class for helping with trajectories and solving complex trajectory/prediction problems
    /// </summary>
    public static class PredictionUtils
    {
        /// <summary>
        /// Gets the position where our current position, target position, and speed meet
        /// but without gravity
        /// </summary>
        /// <param name="startPos">starting position</param>
        /// <param name="targetPos">target position</param>
        /// <param name="v">velocty of either player, the target, or an avg</param>
        /// <param name="s">actual speed of the projectile</param>
        /// <param name="t">time it will take to get to the target location</param>
        /// <returns>our predicted position</returns>
        public static Vector3 GetPredictedPositionNoGravity(Vector3 startPos, Vector3 targetPos, Vector3 v, float s, out float t)
        {
            // Solves |delta + v t| = s t, which expands to (v·v - s²) t² + 2 (delta·v) t +
            // delta·delta = 0.
            var delta = targetPos - startPos;
            var A = Vector3.Dot(v, v) - Mathf.Pow(s, 2);
            var B = 2 * Vector3.Dot(delta, v);
            var C = Vector3.Dot(delta, delta);


            var solutions = SolveQuadratic(A, B, C, out var root1, out var root2);
            // No real root means the projectile can't catch the target. The target position is
            // returned with t = 0.
            if (solutions == 0)
            {
                t = 0f;
                return targetPos;
            }
            
            // Prefers root1 when positive, otherwise root2, which may itself be negative.
            t = root1 > 0 ? root1 : root2;


            // Equals targetPos + v t. Example: delta (10,0,0), v zero, s 5 gives A=-25, B=0, C=100
            // and t=2, so the result is the target itself.
            var result = startPos + (delta + v * t);

            return result;
        }

        /// <summary>
        /// Get aim direction when there is no target velocity
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="targetPos"></param>
        /// <param name="s"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        private static Vector3 GetAimDirectionStatic(Vector3 startPos, Vector3 targetPos, float s, out float t)
        {
            t = float.PositiveInfinity;
            var x = Vector3.zero;
            // Gravity is read as a signed y value, negative for downward gravity.
            float g = Physics.gravity.y;
            var deltaPos = startPos - targetPos;
            var deltaHorizontal = new Vector3(deltaPos.x, 0, deltaPos.z);

            var distance = deltaHorizontal.magnitude;

            var speedSqrd = Mathf.Pow(s, 2f);
            var speedToFour = Mathf.Pow(s, 4f);

            var deltaY = deltaPos.y;
            var Ax = g * distance;
            // Launch-angle discriminant. A negative value means the distance can't be reached at
            // speed s, and a zero vector is returned.
            var insqrt = speedToFour - g * ((g * distance * distance) + 2 * deltaY * speedSqrd);

            if (insqrt < 0)
            {
                return Vector3.zero;
            }

            insqrt = Mathf.Sqrt(insqrt);

            var lowArcAngle = Mathf.Atan2(speedSqrd - insqrt, Ax);
            var highArcAngle = Mathf.Atan2(speedSqrd + insqrt, Ax);
            // Two distinct angles give a low and a high arc. The high arc (the + root) is returned
            // when they differ.
            var arcCount = lowArcAngle != highArcAngle ? 2 : 1;
            
            var normal = deltaHorizontal.normalized;
            x = normal * Mathf.Cos(lowArcAngle) * s + Vector3.up * Mathf.Sin(lowArcAngle) * s;
            t = distance / (Mathf.Abs(Mathf.Cos(lowArcAngle)) * s);
            if (arcCount > 1)
            {
                t = distance / (Mathf.Abs(Mathf.Cos(highArcAngle)) * s);
                return normal * Mathf.Cos(highArcAngle) * s + Vector3.up * Mathf.Sin(highArcAngle) * s;
            }

            return x;
        }
        
        /// <summary>
        /// Method for finding the optimal angle to fire a projectile(bullet) to hit another object at a predicted location
        /// based on a target and projectile's velocity, as well as projectile speed and distance to target
        /// </summary>
        /// <param name="startPos">position of the projectile's spawn</param>
        /// <param name="targetPos">the target for the projectile</param>
        /// <param name="v">velocity of the target</param>
        /// <param name="s">actual speed of the projectile</param>
        /// <param name="t">time it will take for the projectile to hit the target</param>
        /// <returns>direction vector for the bullet's projectile optimal angle(tips): </returns>
        public static Vector3 GetAimDirection(Vector3 startPos, Vector3 targetPos, Vector3 v, float s, out float t)
        {
            t = float.PositiveInfinity;

            // A stationary target takes the planar launch-angle solution instead of the quartic.
            if (v.sqrMagnitude == 0f)
            {
                return GetAimDirectionStatic(startPos, targetPos, s, out t);
            }

            var deltaPos        = targetPos - startPos;
            var gravity         = -Physics.gravity;

            // Coefficients of the quartic in t built from the relative position, the target
            // velocity, gravity and s.
            var A = 0.25f * Vector3.Dot(gravity, gravity);
            var B = Vector3.Dot(v, gravity);
            var C = Vector3.Dot(deltaPos, gravity) + Vector3.Dot(v, v) - Mathf.Pow(s, 2);
            var D = 2 * Vector3.Dot(deltaPos, v);
            var E = Vector3.Dot(deltaPos, deltaPos);

            // Unused slots stay NaN from SolveQuartic. The array exists so the roots can be sorted
            // together.
            float[] solutions = new float[4];

            var numOfSolutions  = SolveQuartic(A, B, C, D, E, out solutions[0], out solutions[1], out solutions[2], out solutions[3]);

            Array.Sort(solutions, 0, numOfSolutions);

            // No real root means no reachable intercept, and a zero vector is returned.
            if (numOfSolutions == 0)
            {
                return Vector3.zero;
            }

            for (var i = 0; i < numOfSolutions; i++)
            {
                // Takes the first sorted time that is not zero or negative.
                if (!(solutions[i] <= 0f))
                {
                    t = solutions[i];
                    return deltaPos + ( v * t ) + (0.5f * (gravity * Mathf.Pow(t, 2)));
                }
            }
            
            return Vector3.zero;
        }
        
        /// <summary>
        /// Quadratic equation solver
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="root1"></param>
        /// <param name="root2"></param>
        /// <returns></returns>
        public static int SolveQuadratic(float a, float b, float c, out float root1, out float root2)
        {
            // Both roots are 0 when no real root exists.
            root1 = 0f;
            root2 = 0f;
            // The caller must pass a non-zero a. A zero a gives infinite or NaN roots.
            var d = Mathf.Pow(b, 2) - 4 * a * c;
            if (d < 0)
            {
                return 0;
            }

            // A repeated root fills only root1.
            if (d == 0)
            {
                root1 = (-b - Mathf.Sqrt(d)) / (2 * a);
                return 1;
            }

            // The minus branch goes to root1, so for a > 0 root1 is the smaller root.
            root1 = (-b - Mathf.Sqrt(d)) / (2 * a);
            root2 = (-b + Mathf.Sqrt(d)) / (2 * a);
            return 2;
        }

        /// <summary>
        /// Determines if a float is zero
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private static bool IsZero(float d)
        {
            // Mathf.Epsilon is the smallest positive float, so this holds only for zero.
            return d > -Mathf.Epsilon && d < Mathf.Epsilon;
        }

        /// <summary>
        /// Cubic equation solver
        /// </summary>
        /// <param name="c0"></param>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="c3"></param>
        /// <param name="s0"></param>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        private static int SolveCubic(float c0, float c1, float c2, float c3, out float s0, out float s1, out float s2)
        {
            // Roots that are not found stay NaN.
            s0 = float.NaN;
            s1 = float.NaN;
            s2 = float.NaN;


            int rootCount;
            // Normalizes by c0 (must be non-zero) and reduces to the depressed cubic y³ + 3p y +
            // 2q.
            float monicC1 = c1 / c0;
            float monicC2 = c2 / c0;
            float monicC3 = c3 / c0;
            float monicC1Sqrd = monicC1 * monicC1;
            float p = 1 / 3f * (-(1 / 3f) * monicC1Sqrd + monicC2);
            float q = 1 / 2f * ((2 / 27f) * monicC1 * monicC1Sqrd - 1 / 3f * monicC1 * monicC2 + monicC3);
            float pCubed = p * p * p;
            // The sign of q² + p³ picks the case: zero gives repeated roots, negative three real
            // roots, positive one real root.
            float discriminant = q * q + pCubed;
            if (IsZero(discriminant))
            {
                if (IsZero(q))
                {
                    s0 = 0;
                    rootCount = 1;
                }
                else
                {
                    float cubeRootOfMinusQ = -Mathf.Sign(q) * Mathf.Pow(Mathf.Abs(q), 1 / 3f);
                    s0 = 2 * cubeRootOfMinusQ;
                    s1 = -cubeRootOfMinusQ;
                    rootCount = 2;
                }
            }
            else if (discriminant < 0)
            {
                // Trigonometric form, used because three real roots need no complex cube roots.
                float theta = 1 / 3f * Mathf.Acos(-q / Mathf.Sqrt(-pCubed));
                float twoSqrtMinusP = 2 * Mathf.Sqrt(-p);
                s0 = twoSqrtMinusP * Mathf.Cos(theta);
                s1 = -twoSqrtMinusP * Mathf.Cos(theta + (float)Math.PI / 3f);
                s2 = -twoSqrtMinusP * Mathf.Cos(theta - (float)Math.PI / 3f);
                rootCount = 3;
            }
            else
            {
                float sqrtDiscriminant = Mathf.Sqrt(discriminant);
                float u = Mathf.Sign(sqrtDiscriminant - q) * Mathf.Pow(Mathf.Abs(sqrtDiscriminant - q), 1 / 3f);
                float v = -Mathf.Sign(sqrtDiscriminant + q) * Mathf.Pow(Mathf.Abs(sqrtDiscriminant + q), 1 / 3f);
                s0 = u + v;
                rootCount = 1;
            }

            // Undoes the shift x = y - c1/(3 c0) that was applied to every found root.
            float shift = 1 / 3f * monicC1;
            if (rootCount > 0)
            {
                s0 -= shift;
            }

            if (rootCount > 1)
            {
                s1 -= shift;
            }

            if (rootCount <= 2)
            {
                return rootCount;
            }

            s2 -= shift;
            return rootCount;
        }


        /// <summary>
        /// Main method for this class as it gets the optimal angle for a projectile to hit a predicted position based on our velocity,
        /// its velocity(projectile), and our movement speed
        /// </summary>
        /// <param name="a">Gravity/2</param>
        /// <param name="b">velocity * gravity</param>
        /// <param name="c">delta position * gravity + velocity^2 - speed^2</param>
        /// <param name="d">2 * delta position * velocity</param>
        /// <param name="e">delta position * delta position</param>
        /// <param name="s0">The first root</param>
        /// <param name="s1">The second root </param>
        /// <param name="s2">The third root</param>
        /// <param name="s3">The fourth root</param>
        /// <returns>the number of real roots found</returns>
        public static int SolveQuartic(float a, float b, float c, float d, float e, out float s0, out float s1, out float s2, out float s3)
        {
            s0 = float.NaN;
            s1 = float.NaN;
            s2 = float.NaN;
            s3 = float.NaN;


            // Scratch coefficients reused for each cubic and quadratic below, leading term first.
            float[] s = new float[4] { 0, 0, 0, 0 };
            float shift;
            // Divides by a, so a must be non-zero. Here a is a quarter of the squared gravity
            // length.
            float monicB = b / a;
            float monicC = c / a;
            float monicD = d / a;
            float monicE = e / a;
            float monicBSqrd = monicB * monicB;
            // Depressed quartic y⁴ + p y² + q y + r after the shift x = y - b/(4a).
            float p = -0.375f * monicBSqrd + monicC;
            float q = 0.125f * monicBSqrd * monicB - 0.5f * monicB * monicC + monicD;
            float r = -0.01171875f * monicBSqrd * monicBSqrd + 0.0625f * monicBSqrd * monicC - 0.25f * monicB * monicD + monicE;
            int rootCount;
            // With r zero the quartic reduces to a cubic in y.
            if (IsZero(r))
            {
                s[3] = q;
                s[2] = p;
                s[1] = 0;
                s[0] = 1;

                rootCount = SolveCubic(s[0], s[1], s[2], s[3], out s0, out s1, out s2);
            }
            else
            {
                // Resolvent cubic of the Ferrari method. Only its first root is used.
                s[3] = 0.5f * r * p - 0.125f * q * q;
                s[2] = -r;
                s[1] = -0.5f * p;
                s[0] = 1;

                SolveCubic(s[0], s[1], s[2], s[3], out s0, out _, out _);
                var z = s0;
                var u = z * z - r;
                var v = 2 * z - p;
                if (IsZero(u))
                {
                    u = 0;
                }
                else
                {
                    // A negative value under the root means no real factorisation, and 0 roots are
                    // reported with NaN outputs.
                    if (u <= 0)
                    {
                        return 0;
                    }

                    u = Mathf.Sqrt(u);
                }

                if (IsZero(v))
                {
                    v = 0;
                }
                else
                {
                    if (v <= 0)
                    {
                        return 0;
                    }

                    v = Mathf.Sqrt(v);
                }

                s[2] = z - u;
                // The sign of q decides how the two quadratic factors pair their middle terms.
                s[1] = q < 0 ? -v : v;
                s[0] = 1;
                rootCount = SolveQuadratic(s[0], s[1], s[2], out s0, out s1);

                s[2] = z + u;
                s[1] = q < 0 ? v : -v;
                s[0] = 1;

                // The second factor's roots go into the next free output slots after the first
                // factor's.
                if (rootCount == 0)
                {
                    rootCount += SolveQuadratic(s[0], s[1], s[2], out s0, out s1);
                }

                else if (rootCount == 1)
                {
                    rootCount += SolveQuadratic(s[0], s[1], s[2], out s1, out s2);
                }

                else if (rootCount == 2)
                {
                    rootCount += SolveQuadratic(s[0], s[1], s[2], out s2, out s3);
                }
            }

            // Undoes the b/(4a) shift on every root that was filled.
            shift = 0.25f * monicB;
            if (rootCount > 0)
            {
                s0 -= shift;
            }

            if (rootCount > 1)
            {
                s1 -= shift;
            }

            if (rootCount > 2)
            {
                s2 -= shift;
            }

            if (rootCount > 3)
            {
                s3 -= shift;
            }

            return rootCount;
        }
    }
}
