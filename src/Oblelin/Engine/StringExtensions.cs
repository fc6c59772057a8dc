/*
 * Formats numbers with an explicit sign and strips space characters from strings.
 */
using System.Text;

namespace Oblelin.Engine
{
    public static class StringExtensions
    {
        public static string ToStringWithSign(this float number, bool withColor = false)
        {
            // Negatives keep their own minus sign. -0f compares equal to 0 and becomes "0", while
            // positives get a "+", so 2.5f gives "+2.5".
            if (number < 0) return number.ToString();
            else if (number == 0) return "0";

            if (withColor)
            {
                // The rich-text color tag wraps positive values only.
                return $"<color=#02ff73>+{number}</color>";
            }

            return $"+{number}";
        }

        public static string ToStringWithSign(this int number, bool withColor = false)
        {
            if (number < 0) return number.ToString();
            else if (number == 0) return "0";

            if (withColor)
            {
                return $"<color=#02ff73>+{number}</color>";
            }

            return $"+{number}";
        }

        /// <summary>
        /// Only the space character U+0020 is removed and tabs stay: " a b " gives "ab".
        /// </summary>
        public static string RemoveAllSpace(this string srcString)
        {
            var chars = new char[srcString.Length];
            int j = 0;
            for (int i = 0; i < srcString.Length; i++)
            {
                if (srcString[i] != ' ')
                {
                    chars[j++] = srcString[i];
                }
            }

            // Empty or all-space input returns string.Empty without building a string.
            if (j == 0)
            {
                return string.Empty;
            }
            StringBuilder append = new StringBuilder();
            append.Append(chars, 0, j);

            return append.ToString();
        }
    }
}
