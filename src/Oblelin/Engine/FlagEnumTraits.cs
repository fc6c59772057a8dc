/*
 * Combines and prints [Flags] enum values by unboxing them to int, which only works for enums
 * whose underlying type is int. The generic class computes, once per enum type in its static
 * constructor, a mask of every declared value, and uses it to keep complements inside the declared
 * bits. The non-generic class formats a mask as the names of its matching members joined by '|'.
 */
using System;
using System.Text;

namespace Oblelin.Engine
{
    /// <summary>
    /// 有Flags的枚举类型，也就是可组合的枚举值的静态工具类
    /// </summary>
    /// <typeparam name="TEnum">枚举值类型</typeparam>
    public static class FlagEnumTraits<TEnum> where TEnum : struct, Enum
    {
        /// <summary>
        /// 满所有flag的值
        /// </summary>
        public static TEnum FullMask { get; }
        /// <summary>
        /// 构造函数， 初始化Flag总值
        /// </summary>
        static FlagEnumTraits()
        {
            var values = Enum.GetValues(typeof(TEnum));
            int count = values.Length;
            int fullMask = 0;
            for (int i = 0; i < count; i++)
            {
                // Members 1, 2 and 4, for example, give a FullMask of 7.
                int flag = (int) values.GetValue(i);
                fullMask |= flag;
            }

            FullMask = (TEnum) (object) fullMask;
        }

        /// <summary>
        /// 获得两个Flag的重合部分（&）
        /// </summary>
        /// <param name="mask1"></param>
        /// <param name="mask2"></param>
        /// <returns></returns>
        public static TEnum Overlap(TEnum mask1, TEnum mask2)
        {
            return (TEnum) (object) ((int) (object) mask1 & (int) (object) mask2);
        }

        /// <summary>
        /// 减去Flag的部分（&inverse(mask2)）
        /// </summary>
        /// <param name="mask1">被减数</param>
        /// <param name="mask2">减数</param>
        /// <returns></returns>
        private static TEnum Overlap(TEnum mask1, int mask2)
        {
            return (TEnum) (object) ((int) (object) mask1 & mask2);
        }

        /// <summary>
        /// 反码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TEnum Inverse(TEnum value)
        {
            // ~1 sets every bit except the lowest, so with a FullMask of 7 the result is 6; the
            // AND drops bits that no member declares.
            var complement = ~(int) (object) value;
            return Overlap(FullMask, complement);
        }
    }


    public static class FlagEnumTraits
    {
        /// <summary>
        /// Shared by all calls and cleared at the start of each one, so the string is copied out by
        /// ToString before the next call.
        /// </summary>
        private static System.Text.StringBuilder m_stringBuilder = new StringBuilder();
        
        public static string PrintMask<TEnum>(this TEnum mask) where TEnum : struct, Enum
        {
            m_stringBuilder.Clear();
            int count = EnumTraits<TEnum>.Count;
            int enumValue = (int) (object) mask;
            bool hasValue = false;
            
            for (int i = 0; i < count; i++)
            {
                TEnum enumFlag = EnumTraits<TEnum>.Values[i];
                int intFlag = EnumTraits<TEnum>.IntValues[i];

                // A member is printed only if all of its bits are in the mask: mask 5 with members
                // 1, 2 and 4 prints the names for 1 and 4, and a member equal to 0 always passes.
                if ((enumValue & intFlag) != intFlag)
                {
                    continue;
                }
                
                if (hasValue)
                {
                    m_stringBuilder.Append("|");
                }
                
                m_stringBuilder.Append(enumFlag);
                hasValue = true;
            }
            
            // Returns an empty string when no member matched.
            return m_stringBuilder.ToString();
        }
    }
}
