// Stand-in for UnityEngine.SphereCollider: a sphere collision shape; its world bounds follow its transform.
namespace UnityEngine
{
    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 WorldSize()
        {
            Vector3 scale = transform.lossyScale;
            float diameter = 2f * radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            return new Vector3(diameter, diameter, diameter);
        }
    }
}
