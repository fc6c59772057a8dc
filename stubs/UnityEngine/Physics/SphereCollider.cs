// Stand-in for UnityEngine.SphereCollider: a sphere collision shape; its world bounds follow its transform.
namespace UnityEngine
{
    public sealed class SphereCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override Vector3 LocalCenter => center;

        internal override Vector3 WorldSize()
        {
            Vector3 scale = transform.lossyScale;
            float diameter = 2f * radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            return new Vector3(diameter, diameter, diameter);
        }
    }
}
