/*
 * Provides null-safe emptiness and index checks for lists, plus random helpers using Unity's
 * Random: an in-place shuffle, one random pick, and a pick of a given count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Engine
{
    public static class ListExtensions
    {
        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            return list == null || list.Count == 0;
        }

        public static bool IsValidIndex<T>(this List<T> list, int index)
        {
            return !list.IsNullOrEmpty() && index >= 0 && index < list.Count;
        }

        public static void Shuffle<T>(this IList<T> list)
        {
            int listCount = list.Count;
            // Each slot swaps with a random slot at or after it; Range's upper bound is exclusive,
            // and the last slot is skipped because it could only swap with itself.
            for (int i = 0, shuffleCount = listCount - 1; i < shuffleCount; ++i)
            {
                int rand = Random.Range(i, listCount);
                var temp = list[i];
                list[i] = list[rand];
                list[rand] = temp;
            }
        }

        public static T GetRandom<T>(this IList<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        public static List<T> GetRandoms<T>(this IList<T> list, int count)
        {
            List<T> selectedItems = new List<T>();
            // With count at least the list size, every item is taken once, then extras repeat at
            // random; e.g. 3 items and count 5 give all 3 plus 2 random ones.
            if (count >= list.Count)
            {
                selectedItems.AddRange(list);
                for (int i = 0, remainingCount = count - list.Count; i < remainingCount; ++i)
                {
                    selectedItems.Add(list.GetRandom());
                }
            }
            else
            {
                var selectedIndices = new List<int>();

                int itemsSelected = 0;
                // Otherwise distinct indices are drawn by retrying repeats, and the results keep
                // draw order.
                while (itemsSelected < count)
                {
                    int randIndex = Random.Range(0, list.Count);
                    if (selectedIndices.Contains(randIndex))
                    {
                        continue;
                    }

                    selectedIndices.Add(randIndex);
                    itemsSelected++;
                }

                selectedItems.AddRange(selectedIndices.Select(index => list[index]));
            }

            return selectedItems;
        }
    }
}
