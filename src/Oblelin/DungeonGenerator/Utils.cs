/*
 * Extension helpers for the generator. CalculateBounds merges the world bounds of every
 * MeshRenderer under an object. The two Shuffle overloads reorder an array or a list in place,
 * drawing from Unity's global random state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.DungeonGenerator
{
    public static class Utils
    {
        public static Bounds CalculateBounds(this GameObject gameObject)
        {
            var renderers = gameObject.GetComponentsInChildren<MeshRenderer>();

            var bounds = new Bounds
            {
                min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity),
                max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity)
            };

            foreach (MeshRenderer r in renderers)
            {
                bounds.Encapsulate(r.bounds);
            }

            return bounds;
        }

        public static void Shuffle<T>(this T[] array)
        {
            var n = array.Length;

            while (n > 1)
            {
                // Integer Random.Range excludes its upper bound, so k falls in 0..n-1 before n
                // drops. With 3 items, slot 2 swaps with one of 0..2, then slot 1 swaps with one
                // of 0..1, and then the loop stops.
                var k = Random.Range(0, n--);
                var temp = array[n];
                array[n] = array[k];
                array[k] = temp;
            }
        }

        public static void Shuffle<T>(this List<T> array)
        {
            var n = array.Count;

            while (n > 1)
            {
                var k = Random.Range(0, n--);
                var temp = array[n];
                array[n] = array[k];
                array[k] = temp;
            }
        }
    }
}
