/*
 * A placeholder stat value for a stat that is absent on one side of a comparison. It always
 * compares equal and reports zero as its numeric value.
 */
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EmptyStatValue : IStatValue
    {
        public int CompareTo(object obj)
        {
            return 0;
        }

        public StatValueType GetValueType()
        {
            return StatValueType.Normal;
        }

        public float GetComparingValue()
        {
            return 0.0f;
        }

        /// <summary>
        /// Since its own value is zero, the difference is simply the magnitude of the other value,
        /// e.g. 0.3 against it gives 0.3.
        /// </summary>
        public float GetAbsDiffWith(IStatValue other)
        {
            return Mathf.Abs(GetComparingValue() - other.GetComparingValue());
        }
    }
}
