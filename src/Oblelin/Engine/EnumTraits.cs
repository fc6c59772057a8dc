/*
 * Caches, once per enum type in the static constructor, its values, names and int values in the
 * order Enum.GetValues returns them, and converts between the three. Name lookups by value index
 * into the cached names.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Oblelin.Engine
{
    /// <summary>
    /// A generic class used to store and retrieve information of any passed enum type
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    public static class EnumTraits<TEnum> where TEnum : struct, Enum
    {
        public static readonly int Count;
        public static readonly string TypeName;
        public static IReadOnlyList<TEnum> Values => m_values;
        public static IReadOnlyList<string> Names => m_names;
        /// <summary>
        /// Returns the cached array itself, so writes by a caller change it for every later user.
        /// </summary>
        public static int[] IntValues => m_intValues;

        private static readonly Type m_enumType;
        private static readonly TEnum[] m_values;
        private static readonly int[] m_intValues;
        private static readonly string[] m_names;

        static EnumTraits()
        {
            m_enumType = typeof(TEnum);

            Array values = Enum.GetValues(m_enumType);
            Count = values.Length;

            TypeName = typeof(TEnum).Name;

            m_values = new TEnum[Count];
            m_intValues = new int[Count];
            m_names = new string[Count];

            for (int i = 0; i < values.Length; ++i)
            {
                m_values[i] = (TEnum)values.GetValue(i);
                m_names[i] = Enum.GetName(typeof(TEnum), (TEnum)values.GetValue(i));

                // The conversion to int accepts any integral underlying type whose values fit in
                // an int.
                m_intValues[i] = ToInt(m_values[i]);
            }
        }

        public static int ToInt(TEnum enumValue)
        {
            return Convert.ToInt32(enumValue);
        }

        public static TEnum FromInt(int value)
        {
            // The compiled conversion accepts any int, including ones that no enum member has.
            return CastTo<TEnum>.From(value);
        }

        public static string GetName(TEnum value)
        {
            // The numeric value is used as a position in the names array, which matches only when
            // values run 0, 1, 2 and so on; for values 1, 2, 4 the value 4 is out of range.
            int index = ToInt(value);
            return m_names[index];
        }

        public static string GetNameWithSpaces(TEnum value)
        {
            // Splits before a capital that starts a lowercase run, between a non-capital and a
            // capital, and between a letter and a non-letter: HTTPServer gives HTTP Server,
            // PlayerOne gives Player One, Level2 gives Level 2.
            string pattern = @"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                (?<=[^A-Z])(?=[A-Z]) |
                (?<=[A-Za-z])(?=[^A-Za-z])";

            var r = new Regex(pattern, RegexOptions.IgnorePatternWhitespace);
            return r.Replace(GetName(value), " ");
        }

        public static bool TryParse(string str, out TEnum result)
        {
            //This should be enough to supress compiler warnings
            result = m_values[0];

            // Comparison is exact and case-sensitive; on failure, result stays the first value.
            for (int i = 0; i < m_names.Length; ++i)
            {
                if (str == m_names[i])
                {
                    result = m_values[i];
                    return true;
                }
            }

            return false;
        }
    }
}
