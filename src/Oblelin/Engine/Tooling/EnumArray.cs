/*
 * Looks up array slots by enum value: each TEnum value maps to its position in
 * EnumTraits<TEnum>.Values, and GetValue reads the slot at that position. The map is built on
 * first use and kept in a static field. The two attributes only carry a Type or a name for
 * whatever code reads them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.Tooling
{
    public class EnumArrayAttribute : System.Attribute
    {
        public Type EnumType { get; private set; }
        
        public EnumArrayAttribute(Type enumType)
        {
            EnumType = enumType;
        }
    }
    
    public static class EnumArray<TEnum> where TEnum : struct, Enum
    {
        /// <summary>
        /// Built by the first TryGetValueToIndex call; as a static field of a generic class, each
        /// TEnum gets its own map.
        /// </summary>
        private static Dictionary<TEnum, int> m_indices;

        public static T GetValue<T>(T[] array, TEnum key)
        {
            if (TryGetValueToIndex(key, out int index))
            {
                // Example: an enum with three values and an array of length 2; the third value
                // maps to index 2, which is out of range, so default is returned.
                if (index < 0 || index >= array.Length)
                {
                    return default;
                }

                return array[index];
            }
            
            return default;
        }

        public static TEnum IndexToValue(int index)
        {
            // Inverse of TryGetValueToIndex and does no range check of its own.
            return EnumTraits<TEnum>.Values[index];
        }
        
        public static bool TryGetValueToIndex(TEnum value, out int index)
        {
            if (m_indices == null)
            {
                // Build cache
                m_indices = new Dictionary<TEnum, int>();
                int count = EnumTraits<TEnum>.Values.Count;
                for (int i = 0; i < count; i++)
                {
                    m_indices.Add(EnumTraits<TEnum>.Values[i], i);
                }
            }

            return m_indices.TryGetValue(value, out index);
        }
    }
    
    public class ReflectionHandleAttribute : System.Attribute
    {
        public string Name { get; private set; }

        public ReflectionHandleAttribute(string name)
        {
            Name = name;
        }
    }
}
