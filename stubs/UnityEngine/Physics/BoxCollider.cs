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

        internal override Vector3 WorldSize()
        {
            Vector3 scaled = Vector3.Scale(size, transform.lossyScale);
            Quaternion rotation = transform.rotation;
            Vector3 x = rotation * new Vector3(scaled.x, 0f, 0f);
            Vector3 y = rotation * new Vector3(0f, scaled.y, 0f);
            Vector3 z = rotation * new Vector3(0f, 0f, scaled.z);
            return new Vector3(
                Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
        }
    }
}
