// Stand-in for UnityEngine.Animations.TransformStreamHandle: a transform bound to an animation stream; it reads and writes that transform.
namespace UnityEngine.Animations
{
    public struct TransformStreamHandle
    {
        private readonly Transform m_Transform;

        internal TransformStreamHandle(Transform transform)
        {
            m_Transform = transform;
        }

        public Vector3 GetPosition(AnimationStream stream) => m_Transform.position;
        public Quaternion GetRotation(AnimationStream stream) => m_Transform.rotation;
        public void SetRotation(AnimationStream stream, Quaternion rotation) => m_Transform.rotation = rotation;
    }
}
