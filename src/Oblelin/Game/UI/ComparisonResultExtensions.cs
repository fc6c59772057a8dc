/*
 * Maps numeric differences to a ComparisonResult, and maps a result to a display sign.
 */
using UnityEngine;

namespace Oblelin.Game.UI
{
    public static class ComparisonResultExtensions
    {
        public static ComparisonResult FromFloat(this float difference)
        {
            // Adding 1 makes the tolerance relative to 1, so a difference of 0.0000001 counts as
            // Equal while 0.01 does not.
            if (Mathf.Approximately(1f + difference, 1f)) return ComparisonResult.Equal;
            if (difference < 0f) return ComparisonResult.Inferior;
            return ComparisonResult.Superior;
        }

        public static ComparisonResult FromInt(this int difference)
        {
            if (difference < 0) return ComparisonResult.Inferior;
            if (difference > 0) return ComparisonResult.Superior;
            return ComparisonResult.Equal;
        }

        public static string GetSign(this ComparisonResult comparisonResult)
        {
            // Equal and Superior both yield a plus sign.
            return comparisonResult == ComparisonResult.Inferior ? "-" : "+";
        }
    }
}
