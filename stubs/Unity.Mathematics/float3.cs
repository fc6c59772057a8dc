// Stand-in for Unity.Mathematics.float3: real maths.
namespace Unity.Mathematics
{
    public struct float3
    {
        public float x;
        public float y;
        public float z;
    }
}
