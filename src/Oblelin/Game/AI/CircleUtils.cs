/*
 * Finds where two circles meet in the plane. It returns false, with both points left at zero, when
 * the circles are too far apart or one lies inside the other.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public static class CircleUtils
    {
        public static bool Collide(Vector2 c1, float r1, Vector2 c2, float r2, out Vector2 p1, out Vector2 p2)
        {
            p1 = Vector2.zero;
            p2 = Vector2.zero;            
            
            Vector2 n = c2 - c1;
            float d = n.magnitude;

            if (d > r1 + r2 || d < Mathf.Abs(r1 - r2))
            {
                return false;
            }            
            
            n /= d;
            // Example: centers (0,0) and (8,0), both radius 5: d = 8, a = 4, h = (4,0), iMag = 3,
            // giving p1 = (4,-3) and p2 = (4,3).
            float a = (r1 * r1 - r2 * r2 + d * d) / (2 * d);            
            Vector2 h = c1 + a * n;            
            float iMag = Mathf.Sqrt(r1 * r1 - a * a);            
            
            p1 = new Vector2(h.x + iMag * n.y, h.y - iMag * n.x);
            p2 = new Vector2(h.x - iMag * n.y, h.y + iMag * n.x);
            
            return true;
        }
    }
}
