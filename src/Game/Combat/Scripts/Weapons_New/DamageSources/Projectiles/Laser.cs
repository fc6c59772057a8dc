/*
 * Runs a beam as a continuous damage source. Each tick it moves the beam's start to the source and
 * overlaps and sweeps a sphere over the configured distance. It then sorts the hits and feeds them
 * through the shared cooldown logic until MaxCollisionsCount hits are counted. The beam's end
 * point is left at the last impact when the cap is reached, and otherwise is drawn at full length.
 * Optional enable and impact effects are popped from pools in Init, then played and stopped as the
 * beam is toggled and hits land.
 */
using Cinemachine.Utility;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using System.Collections.Generic;
using UnityEngine;

using General.DataStructures;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class Laser : ContinuousDamageSource<LaserConfig, LaserModel>
    {
        private const int MAX_COLLISION_COUNT = 32;

        private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(MAX_COLLISION_COUNT);
        /// <summary>
        /// Stops a damageable reached through several colliders from being hit twice in one tick;
        /// it is cleared at the end of Tick and shared by all lasers.
        /// </summary>
        private static readonly HashSet<BaseDamageable> HITS = new();

        private int m_collisionCount;

        private BaseVfx m_enableVfx;
        private BaseVfx[] m_impactVfxs;

        public override void Destroy()
        {
            // base.Destroy disables the beam first, which stops the enable effect before it is
            // released.
            base.Destroy();

            if (Config.EnableVfx.IsValid)
            {
                m_enableVfx.Release();
            }
        }

        public override void Init()
        {
            base.Init();

            if (Config.EnableVfx.IsValid)
            {
                m_enableVfx = BehaviourPool<BaseVfx, BaseVfxPool>
                    .Get(Config.EnableVfx)
                    .Pop()
                    .SetParent(ParentTransform);
            }

            // One impact effect for each allowed hit, indexed by the hit's position in the pass,
            // so several hits in one tick can each show an effect.
            if (Config.ImpactVfx)
            {
                m_impactVfxs = new BaseVfx[Config.MaxCollisionsCount];

                for (int i = 0; i < Config.MaxCollisionsCount; i++)
                {
                    m_impactVfxs[i] = BehaviourPool<BaseVfx, BaseVfxPool>
                        .Get(Config.ImpactVfx.Value)
                        .Pop();
                }
            }
        }

        protected override void AfterEnable()
        {
            base.AfterEnable();

            if (Config.EnableVfx.IsValid)
            {
                m_enableVfx.Play();
            }

            Model.LaserVfx.Enable();
        }

        protected override void AfterDisable()
        {
            base.AfterDisable();

            if (Config.EnableVfx.IsValid)
            {
                m_enableVfx.Stop();
            }

            Model.LaserVfx.Disable();
        }

        protected override void ImpactVfx(Vector3 point)
        {
            base.ImpactVfx(point);

            Model.LaserVfx.EndPosition = point;
        }

        protected override void TickStart()
        {
            base.TickStart();

            var transform = this.transform;
            var position = transform.position;

            Model.LaserVfx.StartPosition = position;
            // The end is reset to full length every frame before hits can shorten it.
            SetEndPosition();
        }

        private void SetEndPosition()
        {
            var transform = this.transform;
            var forward = transform.forward;
            var longForward = forward * Config.Distance;

            Model.LaserVfx.EndPosition = transform.position + longForward;
        }

        protected override void Tick()
        {
            var transform = this.transform;
            var forward = transform.forward;
            var position = transform.position;

            NON_ALLOC_RAYCAST.SphereOverlap(position, Config.CollisionRadius, LayerMask);
            NON_ALLOC_RAYCAST.SphereCast(position, forward, Config.CollisionRadius, Config.Distance, LayerMask);

            if (NON_ALLOC_RAYCAST.NotEmpty)
            {
                NON_ALLOC_RAYCAST.Sort();
            }

            // Reset every tick, so the cap applies to each frame's pass rather than to the beam's
            // whole life.
            m_collisionCount = 0;

            // Colliders with no damageable mapping always pass; mapped ones pass only the first
            // time their damageable is seen this tick.
            bool CanHit(Collider m)
            {
                return !Map<Collider, BaseDamageable>.Contains(m) || HITS.Add(Map<Collider, BaseDamageable>.Get(m));
            }

            var count = NON_ALLOC_RAYCAST.Count;

            for (int i = 0; i < count; i++)
            {
                var collider = NON_ALLOC_RAYCAST.Results[i].Collider;
                var hitPosition = NON_ALLOC_RAYCAST.Results[i].Point;
                var check = CanHit(collider);

                if (check == false)
                {
                    continue;
                }

                // The count before the call doubles as the effect index; e.g. the first counted
                // hit plays m_impactVfxs[0], and a shield hit still uses an index below the
                // maximum.
                var prev = m_collisionCount;
                HandleCollision(collider, hitPosition, ref m_collisionCount);
                if (prev != m_collisionCount && Config.ImpactVfx)
                {
                    m_impactVfxs[prev].Play(hitPosition);
                }

                if (m_collisionCount >= Config.MaxCollisionsCount)
                {
                    break;
                }
            }

            // When the cap was reached, the end stays where the last ImpactVfx call put it;
            // otherwise the beam is drawn at full length.
            if (m_collisionCount < Config.MaxCollisionsCount)
            {
                SetEndPosition();
            }

            // The dealer's per-pass data, the shared buffer and the hit set are all cleared so the
            // next tick, and other lasers, start empty.
            DamageDealer.ResetData();
            NON_ALLOC_RAYCAST.Clear();
            HITS.Clear();
        }
    }
}
