// Stand-in for UnityEngine.RaycastHit: the result of a scene query (queries never hit here).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; }
        public Transform transform => collider != null ? collider.transform : null;
    }
}
