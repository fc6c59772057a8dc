/*
 * Adds linear Contains lookups to DynamicBuffer: one compares elements with the default equality
 * comparer, the other tests them with a predicate; both stop at the first match and return false
 * for an empty buffer.
 */
using System.Collections.Generic;
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS
{
    public static class DynamicBufferExtensions
    {
        public static bool Contains<T>(this DynamicBuffer<T> buffer, T element) where T : struct
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                // Uses the type's IEquatable implementation or Equals override; with neither,
                // structs compare field by field.
                if (EqualityComparer<T>.Default.Equals(buffer[i], element))
                {
                    return true;
                }
            }

            return false;
        }
        public static bool Contains<T>(this DynamicBuffer<T> buffer, System.Predicate<T> predicate) where T : struct
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                if (predicate(buffer[i]))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
