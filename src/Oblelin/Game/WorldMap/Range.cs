/*
 * Serializable pair of int bounds, Min and Max; the struct itself enforces no ordering between
 * them.
 */
using System;

namespace Oblelin.Game.WorldMap
{
    [Serializable]
    public struct Range
    {
        public int Min;
        public int Max;
    }
}
