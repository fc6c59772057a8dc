// Stand-in for Unity.Transforms.LocalToWorld: the world position, rotation and scale the transform system computes.
using Unity.Entities;
using Unity.Mathematics;

namespace Unity.Transforms
{
    public struct LocalToWorld : IComponentData
    {
        internal float3 m_Position;
        internal quaternion m_Rotation;
        internal float3 m_Scale;

        public float3 Position => m_Position;

        public quaternion Rotation => m_Rotation;
    }
}
