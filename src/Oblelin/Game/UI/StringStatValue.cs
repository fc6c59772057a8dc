/*
 * A stat value holding text, either literal or a localization term, for stats that have no numeric
 * form. It never orders against other values and contributes no numeric difference.
 */
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class StringStatValue : IStatValue
    {
        private string m_value;
        private StatValueType m_valueType;

        private string Value => m_value;

        public StringStatValue(string value, StatValueType valueType = StatValueType.Normal)
        {
            m_value = value;
            m_valueType = valueType;
        }

        /// <summary>
        /// Always reports equality, so StatItemChangeWidget shows neither an increase nor a
        /// decrease for text stats.
        /// </summary>
        public int CompareTo(object obj)
        {
            return 0;
        }

        public StatValueType GetValueType()
        {
            return m_valueType;
        }

        public float GetComparingValue()
        {
            return 0.0f;
        }

        /// <summary>
        /// Returns 0 regardless of the other value, unlike the numeric types, which measure against
        /// it.
        /// </summary>
        public float GetAbsDiffWith(IStatValue other)
        {
            return 0.0f;
        }

        public override string ToString()
        {
            string valueString;
            switch (m_valueType)
            {
                case StatValueType.Normal:
                    valueString = m_value;
                    break;
                // Converts the stored string through I2's LocalizedString and returns its ToString
                // result instead of the raw term.
                case StatValueType.Localize:
                    valueString = ((LocalizedString)m_value).ToString();
                    break;
                default:
                    // Other value types fall back to the raw string, with null turned into an
                    // empty string.
                    valueString = m_value ?? "";
                    break;
            }
            return valueString;
        }
    }
}
