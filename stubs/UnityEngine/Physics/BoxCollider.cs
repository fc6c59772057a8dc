// Stand-in for UnityEngine.BoxCollider: a box collision shape; its world bounds follow its transform.
namespace UnityEngine
{
    public sealed class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override Vector3 LocalCenter => center;

        internal override Vector3 WorldSize() => Physics.RotatedSize(Vector3.Scale(size, transform.lossyScale), transform.rotation);
    }
}
