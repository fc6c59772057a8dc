/*
 * Does a linear search over a Unity NativeList, returning the first index the predicate accepts,
 * or -1 when none does.
 */
using System;
using Unity.Collections;

namespace Oblelin.Engine
{
    public static class NativeListExtensions
    {
        public static int FindIndex<T>(this NativeList<T> list, Predicate<T> predicate) where T : unmanaged
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (predicate(list[i]))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
