// Stand-in for UnityEngine.Collider: a collision shape; it keeps its settings and world bounds, nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Bounds bounds => new Bounds(transform.TransformPoint(LocalCenter), WorldSize());

        public Vector3 ClosestPoint(Vector3 position) => ClosestPointOnBounds(position);

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, position));
        }

        internal virtual Vector3 LocalCenter => Vector3.zero;

        internal virtual Vector3 WorldSize() => Vector3.zero;
    }
}
