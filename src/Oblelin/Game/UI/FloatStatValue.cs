/*
 * A single numeric stat value. It is ordered by magnitude and formatted by its StatValueType, with
 * an optional leading plus sign. RangeStatValue uses its operators, and StatItemChangeWidget
 * builds one to show a difference.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class FloatStatValue : IStatValue
    {
        private float m_value;
        private StatValueType m_valueType;
        bool m_showSign;

        private float Value => m_value;

        /// <summary>
        /// Both operators return a raw float rather than a new FloatStatValue; RangeStatValue
        /// relies on this to sum its bounds.
        /// </summary>
        public static float operator +(FloatStatValue a, FloatStatValue b)
        {
            return a.Value + b.Value;
        }

        public static float operator -(FloatStatValue a, FloatStatValue b)
        {
            return a.Value - b.Value;
        }
        
        public FloatStatValue(float value, StatValueType valueType = StatValueType.Normal, bool showSign = false)
        {
            m_value = value;
            m_valueType = valueType;
            m_showSign = showSign;
        }

        /// <summary>
        /// Nulls and values of other types all compare as equal (0). Otherwise the absolute values
        /// are compared, so -5 and 5 rank the same and -8 ranks above 3.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 0;
            }

            var comparingObj = obj as FloatStatValue;
            if (comparingObj == null)
            {
                return 0;
            }

            return Mathf.Abs(Value).CompareTo(Mathf.Abs(comparingObj.Value));
        }

        public StatValueType GetValueType()
        {
            return m_valueType;
        }

        public float GetComparingValue()
        {
            return Value;
        }

        public float GetAbsDiffWith(IStatValue other)
        {
            return Mathf.Abs(GetComparingValue() - other.GetComparingValue());
        }

        public override string ToString()
        {
            string valueString;
            switch (m_valueType)
            {
                case StatValueType.Normal:
                    valueString = m_value.ToString("F1");
                    break;
                // Multiplies by 1000 and then divides by 10, which amounts to scaling a fraction
                // by 100. The "0.#" format keeps at most one decimal, e.g. 0.125 gives "12.5%" and
                // 0.5 gives "50%".
                case StatValueType.Percent:
                    valueString = $"{(m_value * 1000f / 10f):0.#}%";
                    break;
                case StatValueType.Integer:
                    // Rounds with Unity's RoundToInt, so 2.5 becomes "2" because halves round to
                    // even.
                    valueString = $"{Mathf.RoundToInt(m_value)}";
                    break;
                default:
                    valueString = $"{m_value}";
                    break;
            }
            // The plus sign is added only for strictly positive values when m_showSign is set.
            // Zero and negative values keep their own formatting, with the minus sign coming from
            // the number itself.
            return m_showSign && m_value > 0.0f ? "+" + valueString : valueString;
        }
    }
}
