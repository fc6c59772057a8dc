/*
 * Edits Unity's player loop by splicing a custom PlayerLoopSystem next to the first existing
 * system of type T. Insertion reads the current loop, searches its tree depth-first and rewrites
 * it, then sets the whole loop back and records the inserted system. Because PlayerLoopSystem is a
 * struct, each step works through ref parameters, so nested subsystem arrays are replaced inside
 * their parents. Removal matches both type and update delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine.LowLevel;

namespace Oblelin.Engine
{
    /// <summary>
    /// Extension methods that helps modify and add player loop systems inside of a Player Loop System 
    /// </summary>
    public static class PlayerLoopExtensions
    {
        private enum InsertOperation
        {
            Before,
            After,
            Replace
        }

        /// <summary>
        /// Grows by one on each insert call, even when no system of type T was found and the loop
        /// was set back unchanged.
        /// </summary>
        private static List<PlayerLoopSystem> m_addedSystems = new List<PlayerLoopSystem>();

        public static void InsertBefore<T>(PlayerLoopSystem system)
        {
            Insert<T>(system, InsertOperation.Before);
        }

        public static void InsertAfter<T>(PlayerLoopSystem system)
        {
            Insert<T>(system, InsertOperation.After);
        }

        private static void Insert<T>(PlayerLoopSystem system, InsertOperation op)
        {
            var loop = PlayerLoop.GetCurrentPlayerLoop();
            Insert<T>(ref loop, system, op);
            // The loop is a struct copy, so edits take effect only when it is set back here.
            PlayerLoop.SetPlayerLoop(loop);
            m_addedSystems.Add(system);
        }

        private static bool Insert<T>(ref PlayerLoopSystem existingSystem, in PlayerLoopSystem toInsert, PlayerLoopExtensions.InsertOperation op)
        {
            if (existingSystem.subSystemList == null)
            {
                return false;
            }

            for (int i = 0; i < existingSystem.subSystemList.Length; ++i)
            {
                // A match at this level is checked before recursing into that child, so the new
                // system becomes a sibling of the first T found depth-first.
                if (existingSystem.subSystemList[i].type == typeof(T))
                {
                    switch (op)
                    {
                        case InsertOperation.Before:
                            InsertAt(ref existingSystem.subSystemList, i, toInsert);
                            break;
                        case InsertOperation.After:
                            InsertAt(ref existingSystem.subSystemList, i + 1, toInsert);
                            break;
                        case InsertOperation.Replace:
                            existingSystem.subSystemList[i] = toInsert;
                            break;
                    }

                    // Returning at once matters because the insert shifted the later entries.
                    return true;
                }

                if (Insert<T>(ref existingSystem.subSystemList[i], toInsert, op))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool Remove(ref PlayerLoopSystem root, in PlayerLoopSystem system)
        {
            if (root.subSystemList == null)
            {
                return false;
            }

            for (int i = 0; i < root.subSystemList.Length; ++i)
            {
                // Both the type and the update delegate must match, so two systems sharing a type
                // are told apart.
                if (root.subSystemList[i].type == system.type
#pragma warning disable UECS0080 //For checking callback references
                    && root.subSystemList[i].updateDelegate == system.updateDelegate)
                {
#pragma warning restore 
                    RemoveAt(ref root.subSystemList, i);
                    return true;
                }

                if (Remove(ref root.subSystemList[i], system))
                {
                    return true;
                }
            }

            return false;
        }

        private static void InsertAt<T>(ref T[] array, int index, T value)
        {
            Array.Resize(ref array, array.Length + 1);
            // Shifts from the end down to index; e.g. inserting X at 1 into [A,B,C] gives
            // [A,B,C,C], then [A,X,B,C].
            for (int i = array.Length - 1; i > index; --i)
            {
                array[i] = array[i - 1];
            }

            array[index] = value;
        }

        private static void RemoveAt<T>(ref T[] array, int index)
        {
            // This loop walks from index upwards, so each entry is overwritten by the one
            // after it.
            for (int i = index; i < array.Length - 1; ++i)
            {
                array[i] = array[i + 1];
            }

            // Resizing after the shift drops the duplicated last entry; e.g. removing index 1 from
            // [A,X,B,C] gives [A,B,C,C], then [A,B,C].
            Array.Resize(ref array, array.Length - 1);
        }
    }
}
