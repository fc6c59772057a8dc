// Stand-in for UnityEngine.ContactPoint: one contact of a collision.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }
}
