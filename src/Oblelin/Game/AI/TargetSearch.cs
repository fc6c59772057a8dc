/*
 * Finds damage receivers of a given type that lie within a radius and inside a horizontal view
 * cone around a facing direction. The shorter GetTargets overloads fill missing arguments from the
 * component's transform and serialized settings, and all of them end in the seven-argument
 * version. That version gathers colliders with a sphere overlap, maps each collider to its
 * receiver and filters by target mask. It then accepts a target whose centre lies inside the cone,
 * or whose bounds are crossed by either cone edge. Angles are in degrees and are measured after
 * the up component is removed, so height differences do not count.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class TargetSearch : MonoBehaviour
    {
        private const float CAPSULE_HALF_HEIGHT = 10.0f;

        /// <summary>
        /// Overlap buffer shared by every TargetSearch instance: a query sees at most 32 colliders,
        /// and the next call overwrites the buffer.
        /// </summary>
        private static Collider[] NonAllocResults = new Collider[32];

        [SerializeField]
        private LayerMask m_layerMask;
        [SerializeField]
        private TargetBitMask m_targetMask;
        [Range(0, 360)]
        [SerializeField]
        private float m_viewAngle;
        [SerializeField]
        private float m_viewRadius;
        /// <summary>
        /// Half of m_viewAngle, kept in step by Awake and the ViewAngle setter. For example,
        /// ViewAngle 90 gives 45, the largest angle from forward that still counts as inside the
        /// cone.
        /// </summary>
        private float m_halfViewAngle;

        public TargetBitMask TargetBitMask
        {
            get { return m_targetMask; }
            set { m_targetMask = value; }
        }

        public LayerMask LayerMask
        {
            get { return m_layerMask; }
            set { m_layerMask = value; }
        }

        public float ViewAngle
        {
            get { return m_viewAngle; }
            set
            {
                m_halfViewAngle = value * 0.5f;
                m_viewAngle = value;
            }
        }

        public float ViewRadius
        {
            get { return m_viewRadius; }
            set { m_viewRadius = value; }
        }

        protected virtual void Awake()
        {
            m_halfViewAngle = m_viewAngle * 0.5f;
        }

        public virtual System.Collections.Generic.IReadOnlyList<T> GetTargets<T>() where T : DamageReceiver
        {
            var t = transform;
            return GetTargets<T>(t.position, t.forward, t.up);
        }

        public virtual System.Collections.Generic.IReadOnlyList<T> GetTargets<T>(Vector3 center, Vector3 forward, Vector3 up) where T : DamageReceiver
        {
            return GetTargets<T>(center, forward, up, m_halfViewAngle, m_viewRadius);
        }

        public virtual System.Collections.Generic.IReadOnlyList<T> GetTargets<T>(Vector3 center, float halfAngle, float radius) where T : DamageReceiver
        {
            var t = transform;
            return GetTargets<T>(center, t.forward, t.up, halfAngle, radius, m_layerMask, m_targetMask);
        }

        public virtual System.Collections.Generic.IReadOnlyList<T> GetTargets<T>(float halfAngle, float radius) where T : DamageReceiver
        {
            var t = transform;
            return GetTargets<T>(t.position, t.forward, t.up, halfAngle, radius, m_layerMask, m_targetMask);
        }

        public virtual System.Collections.Generic.IReadOnlyList<T> GetTargets<T>(Vector3 center, Vector3 forward, Vector3 up, float halfAngle, float radius) where T : DamageReceiver
        {
            return GetTargets<T>(center, forward, up, halfAngle, radius, m_layerMask, m_targetMask);
        }

        public virtual System.Collections.Generic.IReadOnlyList<T> GetTargets<T>(Vector3 center, Vector3 forward, Vector3 up, float halfAngle,
            float radius, LayerMask layerMask, TargetBitMask targetMask) where T : DamageReceiver
        {
            var colliderCount = Physics.OverlapSphereNonAlloc(center, radius, NonAllocResults, layerMask);            
            // A new list is built on each call, so a returned list is not changed by later
            // queries, even though the collider buffer is.
            System.Collections.Generic.List<T> visibleTargets = new System.Collections.Generic.List<T>();
            for (var i = 0; i < colliderCount; i++)
            {
                var collider = NonAllocResults[i];
                // Colliders with no registered receiver of type T are skipped, and so are
                // receivers whose mask is not contained in targetMask.
                if (Map<Collider, T>.NotContains(collider)) continue;
                var target = Map<Collider, T>.Get(collider);
                if (targetMask.NotContains(target.TargetMask)) continue;

                // Centre test: with halfAngle 45, a target whose flattened direction is 30 degrees
                // off forward is accepted here, without the edge tests.
                if (Angle(forward, up, Direction(center, collider.transform.position)) <= halfAngle)
                {
                    visibleTargets.Add(target);
                    continue;
                }

                // The box centre and the ray origin are both projected onto the same plane normal
                // to up. The edge rays and the box are then compared at one height, so a wide
                // target that straddles a cone edge is still caught.
                var bounds = collider.bounds;
                bounds.center = Vector3.ProjectOnPlane(bounds.center, up);
                var rotation = Quaternion.AngleAxis(halfAngle, up);
                var origin = Vector3.ProjectOnPlane(center, up);
                var ray = new Ray(origin, rotation * forward);
                if (bounds.IntersectRay(ray))
                {
                    visibleTargets.Add(target);
                    continue;
                }

                // The inverse rotation turns forward by minus halfAngle, which tests the opposite
                // cone edge.
                rotation = Quaternion.Inverse(rotation);
                ray = new Ray(origin, rotation * forward);
                if (bounds.IntersectRay(ray))
                {
                    visibleTargets.Add(target);
                }
            }

            return visibleTargets;
        }

        protected Vector3 Direction(Vector3 from, Vector3 to) => (to - from).normalized;
        
        protected virtual float Angle(Vector3 forward, Vector3 up, Vector3 direction) => Vector3.Angle(Vector3.ProjectOnPlane(direction, up), forward);
    }
}
