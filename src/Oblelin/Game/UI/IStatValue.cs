/*
 * Comparable stat value that exposes its display type, a numeric value for comparison, and its
 * absolute difference from another value.
 */
using System;

namespace Oblelin.Game.UI
{
    public interface IStatValue : IComparable
    {
        public StatValueType GetValueType();
        public float GetComparingValue();
        public float GetAbsDiffWith(IStatValue other);
    }
}
