using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS
{
    public static class Geometry
    {
        /// <summary>
        /// Tests on the XZ plane, with the rect's y mapped to world Z and the center's height
        /// ignored. Pass the squared radius to avoid a square root.
        /// </summary>
        public static bool CircleRectIntersect(float3 center, float radiusSqr, RectInt rect)
        {
            // Clamping gives the point of the rect nearest to the center; the circle meets the
            // rect when that point lies within the radius.
            float3 clamped = math.clamp(center, new float3(rect.xMin, 0, rect.yMin), new float3(rect.xMax, 0, rect.yMax));
            float distanceSqr = math.distancesq(clamped.xz, center.xz);
            return distanceSqr <= radiusSqr;
        }
    }
}
