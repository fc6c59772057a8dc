// Stand-in for UnityEngine.Collider: a collision shape with world bounds from its transform; the physics stand-in's queries and trigger contacts test those bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> s_All = new List<Collider>();

        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private bool m_IsTrigger;

        public Collider()
        {
            s_All.Add(this);
        }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();

        public Bounds bounds => new Bounds(transform.TransformPoint(LocalCenter), WorldSize());

        // In the world: enabled, alive and on an active object of a loaded scene.
        internal bool IsLive => !m_Destroyed && m_Enabled && gameObject.activeInHierarchy;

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
