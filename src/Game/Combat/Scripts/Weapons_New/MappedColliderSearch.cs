/*
 * Finds targets of type T inside a flat cone of given radius and full angle. Colliders from an
 * overlap sphere are mapped to targets through the global Map<Collider, T>, and unmapped colliders
 * are skipped. A target is kept if validate accepts it and either its collider's transform lies
 * within half the angle of forward, or a ray along one cone edge hits its projected bounds.
 * Colliders and targets come back as parallel lists, with each target once. The public overloads
 * use LayerMask and a validator that accepts every target.
 */
using Cinemachine.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public abstract class MappedColliderSearch<T> : MonoBehaviour
    {
        /// <summary>
        /// Defaults to an empty mask, so the public overloads find nothing until it is set.
        /// </summary>
        public LayerMask LayerMask { get; set; }

        public IList<T> GetTargets(Vector3 center, float angle, float radius)
        {
            Transform transform = this.transform;
            return GetTargets(center, transform.forward, transform.up, angle, radius);
        }

        protected static IList<T> GetTargets(Vector3 center, Vector3 forward, Vector3 up, float angle, float radius, LayerMask layerMask, Func<T, bool> validate)
        {
            GetColliders(center, forward, up, angle, radius, layerMask, validate, out IList<T> values);
            return values;
        }

        protected static IList<Collider> GetColliders(Vector3 center, Vector3 forward, Vector3 up, float angle, float radius, LayerMask layerMask, Func<T, bool> validate)
        {
            return GetColliders(center, forward, up, angle, radius, layerMask, validate, out _);
        }

        protected static IList<Collider> GetColliders(Vector3 center, Vector3 forward, Vector3 up, float angle, float radius, LayerMask layerMask, Func<T, bool> validate, out IList<T> values)
        {
            // angle is the full cone width, so 90 gives 45 degrees on either side of forward.
            float halfAngle = angle * 0.5f;
            // Results go into one static 32-slot buffer per T, so overlaps past 32 are not
            // returned.
            int count = Physics.OverlapSphereNonAlloc(center, radius, NON_ALLOC_RESULTS, layerMask);

            List<Collider> colliders = new List<Collider>();
            HashSet<T> hashSet = new HashSet<T>();
            values = new List<T>();

            // forward is flattened against world up and normalized before any test.
            forward = forward.ProjectOntoPlane(Vector3.up).normalized;

            for (int i = 0; i < count; i++)
            {
                bool isAdd = false;
                Collider collider = NON_ALLOC_RESULTS[i];

                if (global::General.DataStructures.Map<Collider, T>.NotContains(collider))
                {
                    continue;
                }

                T target = global::General.DataStructures.Map<Collider, T>.Get(collider);

                // A target with several colliders is added only once, at its first collider
                // found inside the cone.
                bool isDownScaleChecked = !hashSet.Contains(target);

                if (!isDownScaleChecked)
                {
                    continue;
                }

                // validate can run again for the same target on a later collider, because a target
                // is recorded only once one of its colliders is accepted.
                bool isValid = validate.Invoke(target);

                if (!isValid)
                {
                    continue;
                }

                // Tests the direction to the collider's transform position, flattened on up. For
                // example, with halfAngle 45 a target 30 degrees off forward is added.
                if (Angle(forward, up, Direction(center, collider.transform.position)) <= halfAngle)
                {
                    colliders.Add(collider);
                    values.Add(target);
                    hashSet.Add(target);
                    isAdd = true;
                }

                if (isAdd)
                {
                    continue;
                }

                // Fallback for a collider whose position lies outside the cone but whose bounds
                // may reach into it. The bounds center and the ray origin are projected onto the
                // plane through the world origin with normal up.
                Bounds bounds = collider.bounds;
                bounds.center = Vector3.ProjectOnPlane(bounds.center, up);

                Quaternion rotation = Quaternion.AngleAxis(halfAngle, up);
                Vector3 from = Vector3.ProjectOnPlane(center, up);
                Ray ray = new Ray(from, rotation * forward);

                if (bounds.IntersectRay(ray))
                {
                    colliders.Add(collider);
                    values.Add(target);
                    hashSet.Add(target);

                    continue;
                }

                // The inverse rotation turns forward the other way, so this tests the opposite
                // cone edge.
                rotation = Quaternion.Inverse(rotation);
                ray = new Ray(from, rotation * forward);

                if (bounds.IntersectRay(ray))
                {
                    colliders.Add(collider);
                    values.Add(target);
                    hashSet.Add(target);
                }
            }

            return colliders;
        }

        public virtual IList<Collider> GetColliders(Vector3 center, Vector3 forward, Vector3 up, float angle, float radius)
        {
            return GetColliders(center, forward, up, angle, radius, LayerMask, DEFAULT_VALIDATE, out _);
        }

        public virtual IList<T> GetTargets(Vector3 center, Vector3 forward, Vector3 up, float angle, float radius)
        {
            GetColliders(center, forward, up, angle, radius, LayerMask, DEFAULT_VALIDATE, out IList<T> values);
            return values;
        }

        private static Vector3 Direction(Vector3 from, Vector3 to) => (to - from).normalized;

        private static float Angle(Vector3 forward, Vector3 up, Vector3 direction) => Vector3.Angle(Vector3.ProjectOnPlane(direction, up), forward);

        private static readonly Collider[] NON_ALLOC_RESULTS = new Collider[32];

        /// <summary>
        /// Accepts every target; being static, it captures nothing.
        /// </summary>
        private static readonly Func<T, bool> DEFAULT_VALIDATE = static (T t) => true;
    }
}
