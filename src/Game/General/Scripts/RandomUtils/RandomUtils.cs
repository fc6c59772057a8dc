/*
 * Weighted selection and shuffling helpers for any key type. Both SelectFromWeight overloads draw
 * a float in [0, sum] and walk the entries, returning the first whose running weight total reaches
 * the draw. GetDistribution repeats that draw to count outcomes.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace Game.General.Scripts.RandomUtils
{
    public static class RandomUtils< T >
    {
        /// <summary>
        /// Returns a count per key from repeated weighted draws, looping while i &lt; sum, so a sum
        /// of 3 gives 3 draws; every key starts at 0, and a non-positive weight total returns all
        /// zeros.
        /// </summary>
        public static Dictionary< T, float > GetDistribution( Dictionary< T, float > weightTable, float sum )
        {
            var result = weightTable.ToDictionary( kvp => kvp.Key, _ => 0.0f );

            float weightSum = weightTable.Values.Sum();

            if ( weightSum <= 0 )
                return result;

            for ( int i = 0; i < sum; i++ )
            {
                float kvv  = UnityEngine.Random.Range( 0, weightSum );
                float kvcv = 0;

                foreach ( var kvp in weightTable )
                {
                    float cv = kvcv + kvp.Value;
                    if ( kvv <= cv )
                    {
                        result[ kvp.Key ] += 1;
                        break;
                    }

                    kvcv = cv;
                }
            }

            return result;
        }

        /// <summary>
        /// Example: weights A 1 and B 3 give a sum of 4; a draw of 2.5 passes A's total of 1 and
        /// stops at B's total of 4, returning B. A non-positive sum, including an empty table,
        /// returns defaultSelection.
        /// </summary>
        public static T SelectFromWeight( Tuple< T, float >[] weightTable, T defaultSelection = default )
        {
            float sum = 0;
            for ( int i = 0; i < weightTable.Length; i++ )
                sum += weightTable[ i ].Item2;
            if ( sum <= 0 )
                return defaultSelection;
            float v = UnityEngine.Random.Range( 0, sum );

            float cv = 0;
            for ( int i = 0; i < weightTable.Length; i++ )
            {
                var kvp = weightTable[ i ];
                float lv = cv + kvp.Item2;
                if ( v <= lv )
                {
                    return kvp.Item1;
                }

                cv = lv;
            }

            return defaultSelection;
        }

        /// <summary>
        /// Same walk, over the dictionary's enumeration order.
        /// </summary>
        public static T SelectFromWeight( Dictionary< T, float > weightTable, T defaultSelection = default )
        {
            float sum = weightTable.Values.Sum();
            if ( sum <= 0 )
                return defaultSelection;

            float v = UnityEngine.Random.Range( 0, sum );

            float cv = 0;
            foreach ( var kvp in weightTable )
            {
                float lv = cv + kvp.Value;
                if ( v <= lv )
                {
                    return kvp.Key;
                }

                cv = lv;
            }

            return defaultSelection;
        }

        /// <summary>
        /// Fisher–Yates shuffle in place: each position i takes an element drawn from i to the end,
        /// since the int Range excludes n.
        /// </summary>
        public static void RandomShuffle( T[] array )
        {
            int n = array.Length;
            for ( int i = 0; i < n - 1; i++ )
            {
                int j = UnityEngine.Random.Range( i, n );
                ( array[ j ], array[ i ] ) = ( array[ i ], array[ j ] );
            }
        }

        /// <summary>
        /// Copies into a new array and shuffles that copy, leaving the input's order unchanged.
        /// </summary>
        public static T[] RandomlyShuffledArray( T[] array )
        {
            T[] newArray = new T[ array.Length ];
            array.CopyTo( newArray, 0 );

            RandomShuffle( newArray );

            return newArray;
        }
    }
}
