/*
 * A stat shown as a min–max pair, such as a damage range. Each bound is held as a FloatStatValue
 * of the same type, and ordering and numeric comparison both work from the sum of the bounds.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class RangeStatValue : IStatValue
    {
        private FloatStatValue m_minValue;
        private FloatStatValue m_maxValue;
        private StatValueType m_valueType;

        /// <summary>
        /// Uses FloatStatValue's + operator, which yields a plain float.
        /// </summary>
        private float RangeSum => m_minValue + m_maxValue;

        public RangeStatValue(float minValue, float maxValue, StatValueType valueType = StatValueType.Normal)
        {
            m_minValue = new FloatStatValue(minValue, valueType);
            m_maxValue = new FloatStatValue(maxValue, valueType);
            m_valueType = valueType;
        }
        
        /// <summary>
        /// Lets callers write "if (range)" as a null test. The comparison is a reference check,
        /// because the class defines no == operator.
        /// </summary>
        public static implicit operator bool(RangeStatValue rangeStatValue)
        {
            try
            {
                return rangeStatValue != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Ordering by the sum matches ordering by the midpoint. Unlike FloatStatValue, signs are
        /// kept and no absolute values are taken.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 0;
            }

            var comparingObj = obj as RangeStatValue;
            if (comparingObj == null)
            {
                return 0;
            }
            
            return RangeSum.CompareTo(comparingObj.RangeSum);
        }

        public StatValueType GetValueType()
        {
            return m_valueType;
        }

        /// <summary>
        /// The midpoint, e.g. a range of 10 to 20 compares as 15 against other stat values.
        /// </summary>
        public float GetComparingValue()
        {
            return 0.5f * RangeSum;
        }

        public float GetAbsDiffWith(IStatValue other)
        {
            return Mathf.Abs(GetComparingValue() - other.GetComparingValue());
        }

        /// <summary>
        /// Each bound is formatted by FloatStatValue, so a Normal range reads "10.0 - 20.0".
        /// </summary>
        public override string ToString()
        {
            return $"{m_minValue} - {m_maxValue}";
        }
    }
}
