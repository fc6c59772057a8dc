/*
 * Shortens a float3 to at most maxLen while keeping its direction; through normalizesafe, a zero
 * vector stays zero.
 */
using System.Runtime.CompilerServices;
using Unity.Mathematics;

namespace Oblelin.Game.AI
{
    public static class Float3Util
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float3 ClampLength(float3 d, float maxLen)
        {
            float3 dn = math.normalizesafe(d);
            float dm = math.length(d);
            return dn * math.min(dm, maxLen);
        }
    }
}
