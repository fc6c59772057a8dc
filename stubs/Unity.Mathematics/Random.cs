// Stand-in for Unity.Mathematics.Random: a seeded random number generator's state.
namespace Unity.Mathematics
{
    public struct Random
    {
        public uint state;
    }
}
