/*
 * Lingering web damage source that counts down its life time each frame after Init and destroys
 * its GameObject when the time runs out. Each target it damages is recorded, so it is hit only
 * once per web. A slowed effect is then attached to that target for the web's life time.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using General.DataStructures;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    public class WebberWeb : ColliderDamageSource<WebConfig>
    {
        /// <summary>
        /// Targets already hit; cleared on Init, so a reused web starts empty.
        /// </summary>
        private HashSet<BaseDamageable> m_targets = new HashSet<BaseDamageable>();
        private float m_lifeTime;
        /// <summary>
        /// Update does nothing until Init has set the timer.
        /// </summary>
        private bool m_isInited;

        public override void Init()
        {
            base.Init();
            m_isInited = true;
            m_lifeTime = Config.LifeTime;
            m_targets.Clear();
        }

        public override void Destroy()
        {
            Object.Destroy(gameObject);
        }

        private void Update()
        {
            if (m_isInited == false) return;

            m_lifeTime -= Time.deltaTime;
            // A 3 second life time at 60 frames per second reaches zero after about 180 frames.
            if (m_lifeTime <= 0) Destroy();
        }

        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            // A collider whose mapped damageable is already in the set is skipped before any
            // damage is dealt.
            if (Map<Collider, BaseDamageable>.TryGetValue(collider, out var target))
            {
                if (m_targets.Contains(target)) return;
            }

            if (DamageDealer.DealTo(collider, this, collisionPoint) == BaseDamageDealer.Result.SUCCESS)
            {
                m_targets.Add(target);
                // The effect is parented to the hit collider's transform, moved to its origin, and
                // destroyed after LifeTime seconds.
                var slowEffect = Instantiate(Config.SlowedEffect, collider.transform);
                slowEffect.transform.localPosition = Vector3.zero;
                slowEffect.transform.localRotation = Quaternion.identity;
                Object.Destroy(slowEffect.gameObject, Config.LifeTime);
            }
        }
    }
}
