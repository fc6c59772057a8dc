/*
 * Searches any sequence for an index, counting positions while enumerating once and stopping at
 * the first match.
 */
using System;
using System.Collections.Generic;

namespace Oblelin.Engine
{
    public static class IEnumerableExtensions
    {
        public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }

            int retVal = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                {
                    return retVal;
                }

                retVal++;
            }

            // -1 means the whole sequence was read with no match.
            return -1;
        }

        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            // Uses the default equality comparer, so null and overridden Equals are handled; e.g.
            // IndexOf("b") on {"a", "b"} gives 1.
            return items.FindIndex(i => EqualityComparer<T>.Default.Equals(item, i));
        }
    }
}
