// Stand-in for Unity.Mathematics.float4: real maths.
namespace Unity.Mathematics
{
    public struct float4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
