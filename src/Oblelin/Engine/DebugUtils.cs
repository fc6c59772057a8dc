/*
 * Draws the twelve edges of an axis-aligned box with Unity debug lines, for scene-view
 * visualisation.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public static class DebugUtils
    {
        /// <summary>
        /// Draws a box at the center with half extents of <paramref name="halfExtents"/>
        /// </summary>
        public static void DrawBox(Vector3 center, Vector3 halfExtents, float duration = 0.0f, Color color = default)
        {
            // Half extents are scaled along world axes, so the box ignores any rotation.
            var ex = halfExtents.x * Vector3.right;
            var ey = halfExtents.y * Vector3.up;
            var ez = halfExtents.z * Vector3.forward;

            // p0 to p3 form the top face (+y) and p4 to p7 the bottom; matching indices differ
            // only in y, so p0 sits above p4.
            var p0 = center + ez + ex + ey;
            var p1 = center + ez - ex + ey;
            var p2 = center - ez - ex + ey;
            var p3 = center - ez + ex + ey;

            var p4 = center + ez + ex - ey;
            var p5 = center + ez - ex - ey;
            var p6 = center - ez - ex - ey;
            var p7 = center - ez + ex - ey;

            Debug.DrawLine(p0, p1, color, duration);
            Debug.DrawLine(p1, p2, color, duration);
            Debug.DrawLine(p2, p3, color, duration);
            Debug.DrawLine(p3, p0, color, duration);

            // After the top loop, these four lines join each top corner to the one below it, and
            // the last four close the bottom loop.
            Debug.DrawLine(p0, p4, color, duration);
            Debug.DrawLine(p1, p5, color, duration);
            Debug.DrawLine(p2, p6, color, duration);
            Debug.DrawLine(p3, p7, color, duration);

            Debug.DrawLine(p4, p5, color, duration);
            Debug.DrawLine(p5, p6, color, duration);
            Debug.DrawLine(p6, p7, color, duration);
            Debug.DrawLine(p7, p4, color, duration);
        }
    }
}
