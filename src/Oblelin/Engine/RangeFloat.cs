/*
 * Serializable float interval that samples a random value between its bounds.
 */
using System;
using Unity.Mathematics;
using UnityEngine;


namespace Oblelin.Engine
{
    [Serializable]
    public struct RangeFloat
    {
        public float Min;
        public float Max;

        public RangeFloat(float min, float max)
        {
            Min = min;
            Max = max;
        }
        
        /// <summary>
        /// A new value is drawn on every read.
        /// </summary>
        public float Random => UnityEngine.Random.Range(Min, Max);
    }
}
