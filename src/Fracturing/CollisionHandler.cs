/*
 * Turns a collision into fracture damage on the struck body. The contact points are summarised as
 * a bounds box, whose center becomes the damage position and whose diagonal, scaled by
 * m_radiusFactor, becomes the radius. The relative velocity divided by the fixed timestep, then
 * divided by m_breakForce, becomes the damage amount. The result is passed to the body's owner
 * through ApplyDamage.
 */
using UnityEngine;

namespace Fracturing
{
    [CreateAssetMenu(fileName = FILENAME, menuName = MENUNAME, order = 0)]
    public class CollisionHandler : BaseCollisionHandler
    {
        private const string FILENAME = "CollisionHandler";
        private const string MENUNAME = "Collision Handler";

        /// <summary>
        /// The running min and max start at opposite extremes so the first contact point replaces
        /// both.
        /// </summary>
        private static readonly Vector3 MAX_VECTOR = Vector3.one * float.MaxValue;
        private static readonly Vector3 MIN_VECTOR = -Vector3.one * float.MaxValue;

        [Min(1e-11f), SerializeField]
        private float m_breakForce = 100f;
        [SerializeField, Min(1e-11f)]
        private float m_radiusFactor = 1f;

        /// <summary>
        /// The center is the average of the contact points, and the size spans their min-to-max
        /// extent.
        /// </summary>
        protected static Bounds CalcCollisionBounds(Collision collision)
        {
            int contactCount = collision.contactCount;
            Vector3 sum = Vector3.zero;
            Vector3 min = MAX_VECTOR;
            Vector3 max = MIN_VECTOR;

            for (int i = 0; i < contactCount; i++)
            {
                ContactPoint contact = collision.GetContact(i);
                Vector3 point = contact.point;
                sum += point;
                min = Vector3.Min(min, point);
                max = Vector3.Max(max, point);
            }

            float inverseCount = 1f / contactCount;
            Vector3 center = sum * inverseCount;
            Vector3 size = max - min;
            return new Bounds(center, size);
        }

        public override void Handle(Collision collision, DRigidBody rigidBody)
        {
            Bounds bounds = CalcCollisionBounds(collision);
            Vector3 position = bounds.center;
            // The radius is the length of the box diagonal, so contacts spread 3 by 4 on a plane
            // give 5 times m_radiusFactor.
            float radius = bounds.size.magnitude * m_radiusFactor;
            // The velocity change per physics step is treated as a force.
            Vector3 force = collision.relativeVelocity / Time.fixedDeltaTime;
            float inverseBreakForce = 1f / m_breakForce;
            // Relative speed 5 with fixedDeltaTime 0.02 gives 250; divided by a break force of
            // 100, that is 2.5 damage.
            float damage = force.magnitude * inverseBreakForce;
            rigidBody.GetOwner().ApplyDamage(rigidBody, position, 0f, radius, damage);
        }
    }
}
