using System.Runtime.CompilerServices;
using Unity.Mathematics;

namespace Oblelin.Game.AI.Flowfield
{
    /// <summary>
    /// Row-major conversions between a cell position and its index in an area of the given size.
    /// </summary>
    public static class FlowFieldUtils
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GridToIndex(int2 coord, int2 size)
        {
            return coord.y * size.x + coord.x;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int2 IndexToGrid(int index, int2 size)
        {
            return new int2(index % size.x, index / size.x);
        }
    }
}
