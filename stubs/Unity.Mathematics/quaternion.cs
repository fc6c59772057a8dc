// Stand-in for Unity.Mathematics.quaternion: real maths.
namespace Unity.Mathematics
{
    public struct quaternion
    {
        public float4 value;
    }
}
