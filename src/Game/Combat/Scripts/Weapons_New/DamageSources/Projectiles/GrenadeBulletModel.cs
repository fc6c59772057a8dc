/*
 * Flies a thrown grenade and reports what it hits. Throw shortens the target to the config's
 * range, builds an arc from the height curve and gravity, and applies the resulting force to the
 * rigidbody. Each Update counts the lifetime down and sweeps a sphere from the last position to
 * the current one; the first non-trigger hit raises CollisionEvent and zeroes the lifetime. When
 * the lifetime runs out, ExplodeEvent fires, both hit events are cleared, and ReleaseEvent is
 * raised. Throw must run before the first Update, because the config is only set there.
 */
using Game.Combat.Scripts.Weapons;
using Oblelin.Engine.General.Runtime.BitMasks;

using System;

using Game.General.Scripts.Player.Base;

using General.DataStructures;

using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class GrenadeBulletModel : BulletModel, IReleasable<GrenadeBulletModel>, IDamageSource, IOwner, IForward
    {
        private const int MAX_TRAJECTORY_STEPS = 32;

        /// <summary>
        /// Only the first hit matters, so the buffer holds a single result.
        /// </summary>
        private const int MAX_COLLISION_COUNT = 1;

        /// <summary>
        /// Static, so all grenades share one buffer; ResolveCollisions fills it and clears it after
        /// reading a hit.
        /// </summary>
        private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(MAX_COLLISION_COUNT);

        [SerializeField] private Rigidbody m_rigidbody;
        [SerializeField] Collider m_collider;

        public event Action<GrenadeBulletModel> ReleaseEvent;
        public event Action<GrenadeBulletModel, Collider> ExplodeEvent;
        public event Action<GrenadeBulletModel, Collider, Vector3> CollisionEvent;
        
        private float m_lifeTime;

        private Trajectory m_trajectory;
        private GrenadeBulletConfig m_config;
        
        private Vector3 m_prevPosition;
        private Vector3[] m_trajectoryPoints = new Vector3[MAX_TRAJECTORY_STEPS];
        public MapNullable<BaseCharacterLogic> Owner { get; set; }
        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }

        public Rigidbody Rigidbody => m_rigidbody;
        public Vector3 Forward => transform.forward;

        private void ResolveCollisions()
        {
            var position = transform.position;
            var distanceVector = position - m_prevPosition;
            var direction = distanceVector.normalized;
            var distance = distanceVector.magnitude;

            // The overlap at the old position catches colliders already touching the grenade, and
            // the sweep covers the path travelled this frame, so a fast grenade does not skip past
            // thin colliders.
            NON_ALLOC_RAYCAST.SphereOverlap(m_prevPosition, m_config.CollisionRadius, LayerMask);
            NON_ALLOC_RAYCAST.SphereCast(m_prevPosition, direction, m_config.CollisionRadius, distance, LayerMask);
            // Stored before the early return so the next sweep starts from here even when nothing
            // was hit.
            m_prevPosition = position;

            if (NON_ALLOC_RAYCAST.Empty)
            {
                return;
            }

            // If the first result is a trigger, ResolveCollision ignores it and the buffer is
            // still cleared.
            var collider = NON_ALLOC_RAYCAST.Results[0].Collider;
            var point = NON_ALLOC_RAYCAST.Results[0].Point;
            ResolveCollision(collider, point);
            NON_ALLOC_RAYCAST.Clear();
        }

        private void Update()
        {
            m_lifeTime -= Time.deltaTime;

            ResolveCollisions();
            
            if (m_lifeTime > 0f)
            {
                return;
            }

            ExplodeEvent?.Invoke(this, m_collider);
            // The hit handlers are dropped after the explosion so a reused model does not call old
            // listeners; ReleaseEvent is kept.
            ExplodeEvent = null;
            CollisionEvent = null;
            ReleaseEvent?.Invoke(this);
        }

        public void Throw(Vector3 from, Vector3 to, GrenadeBulletConfig config)
        {
            m_config = config;
            m_lifeTime = config.LifeTime;
            var maxDistance = config.MaxDistance;
            var distVec = to - from;
            var distance = distVec.magnitude;

            // E.g. with a maximum of 20 and a target 30 units away, the target moves along the
            // same direction to 20 units out.
            if (distance > maxDistance)
            {
                var dir = distVec.normalized;
                to = from + dir * maxDistance;
                distance = maxDistance;
            }

            // After clamping, the sample point distance / maxDistance lies in 0..1.
            var height = distance * config.HeightFactor.Evaluate(distance / maxDistance);

            m_trajectory ??= new Trajectory();
            
            m_trajectory.Height = height;
            m_trajectory.From = from;
            m_trajectory.To = to;
            m_trajectory.Gravity = Physics.gravity;

            var force = m_trajectory.Calculate();
            
            m_trajectory.GetPointsNonAlloc(ref m_trajectoryPoints, force);
            
            Rigidbody.AddForce(force);

            // The first collision sweep starts from the throw position.
            m_prevPosition = transform.position;
        }

        private bool ResolveCollision(Collider collider, Vector3 point)
        {
            // Triggers neither raise CollisionEvent nor end the flight.
            if (collider.isTrigger)
            {
                return false;
            }

            CollisionEvent?.Invoke(this, collider, point);
            m_lifeTime = 0f;

            return true;
        }
    }
}
