/*
 * Returns the first list element the predicate accepts, or default when none does, so a matching
 * default element looks the same as no match.
 */
using System.Collections.Generic;

namespace Oblelin.Engine
{
    public static class IReadOnlyListExtensions
    {
        public static TElement Find<TElement>(this IReadOnlyList<TElement> list, System.Predicate<TElement> predicate)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (predicate(list[i]))
                {
                    return list[i];
                }
            }

            return default;
        }
    }
}
