/*
 * Provides LINQ-style helpers that walk a Unity Entities DynamicBuffer by index: a lazy
 * projection, a first-match search and test, and a copy into a List.
 */
using System;
using System.Collections.Generic;
using Unity.Entities;

namespace Oblelin.Engine
{
    public static class DynamicBufferExtensions
    {
        /// <summary>
        /// This is lazy: elements are read from the buffer only as the result is enumerated, so a
        /// later enumeration sees the buffer's contents at that time.
        /// </summary>
        public static IEnumerable<TResultObject> Select<TObject, TResultObject>(this DynamicBuffer<TObject> dynBuffer, Func<TObject, TResultObject> predicate)
            where TObject : struct
        {
            for (int i = 0; i < dynBuffer.Length; ++i)
            {
                yield return predicate(dynBuffer[i]);
            }
        }

        public static int FindIndex<TObject>(this DynamicBuffer<TObject> dynBuffer, Func<TObject, bool> predicate)
            where TObject : struct
        {
            for (int i = 0; i < dynBuffer.Length; ++i)
            {
                if (predicate(dynBuffer[i]))
                {
                    return i;
                }
            }

            // -1 means no element matched, including for an empty buffer.
            return -1;
        }

        public static bool Any<TObject>(this DynamicBuffer<TObject> dynBuffer, Func<TObject, bool> predicate)
            where TObject : struct
        {
            for (int i = 0; i < dynBuffer.Length; ++i)
            {
                if (predicate(dynBuffer[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public static List<TObject> ToList<TObject>(this DynamicBuffer<TObject> dynBuffer)
            where TObject : struct
        {
            // Capacity is set to the length up front so Add never regrows; elements are struct
            // copies, so changes to the list do not reach the buffer.
            List<TObject> list = new List<TObject>(dynBuffer.Length);
            for (int i = 0; i < dynBuffer.Length; ++i)
            {
                list.Add(dynBuffer[i]);
            }
            return list;
        }
    }
}
