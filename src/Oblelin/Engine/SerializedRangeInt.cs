using System;

namespace Oblelin.Engine
{
    /// <summary>
    /// An integer range set in the inspector. Random includes both Min and Max.
    /// </summary>
    [Serializable]
    public struct SerializedRangeInt
    {
        public int Min;
        public int Max;

        public int Random => UnityEngine.Random.Range(Min, Max + 1);
    }
}
