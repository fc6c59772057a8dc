// Stand-in for Unity.Mathematics.float2: real maths.
namespace Unity.Mathematics
{
    public struct float2
    {
        public float x;
        public float y;
    }
}
