/*
 * Grows a sphere collider's radius from a start value to an end value over a set time, damaging
 * each damageable in the trigger area once as the wave passes. Begin starts the VFX, derives the
 * growth speed and takes a damage dealer from a pool. Run grows the radius, syncs the VFX and hits
 * new targets, returning false once the end radius is reached. End stops the VFX, forgets past
 * hits, releases the dealer and resets the radius. Subclasses override DealDamage to add effects
 * per hit.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class ShockwaveTriggerAction : BaseTriggerAction
    {
        [SerializeField]
        protected SphereCollider m_sphereCollider;
        
        [SerializeField]
        protected TriggerAreaComponent m_triggerArea;
        
        [SerializeField]
        protected WaveVfx m_vfx;

        [SerializeField]
        protected float m_startRadius;
        
        [SerializeField]
        protected float m_endRadius;
        
        [SerializeField]
        private float m_time;

        [SerializeField]
        protected BaseDamageDealerConfig m_damageDealerConfig;
        
        protected float m_speed;
        /// <summary>
        /// Targets already hit during this wave. End clears the set, so the next wave can hit them
        /// again.
        /// </summary>
        protected HashSet<BaseDamageable> m_hits = new HashSet<BaseDamageable>();

        protected BaseDamageDealer m_damageDealer;

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);
            
            m_vfx.Play();

            // Speed is in radius units per second. For example, start 1, end 7 and time 2 give 3
            // units per second.
            m_speed = (m_endRadius - m_startRadius) / m_time;
            m_sphereCollider.radius = m_startRadius;
            
            m_damageDealer = BaseDamageDealerPool.Get(m_damageDealerConfig).Pop();
        }

        public override bool Run(Trigger trigger)
        {
            // The check comes before growing, so the last step can overshoot m_endRadius by up to
            // one frame's growth and still hit targets on that call.
            if (m_sphereCollider.radius >= m_endRadius)
            {
                return false;
            }
            
            m_sphereCollider.radius += m_speed * Time.deltaTime;
            m_vfx.SetRadius(m_sphereCollider.radius);
            
            for (int i = 0; i < m_triggerArea.Damageables.Count; i++)
            {
                BaseDamageable target = m_triggerArea.Damageables[i];

                if (m_hits.Contains(target))
                {
                    continue;
                }

                DealDamage(trigger, target);
                
                m_hits.Add(target);
            }
            
            return true;
        }

        public override void End(Trigger trigger)
        {
            base.End(trigger);

            m_vfx.Stop();
            m_hits.Clear();
            
            m_damageDealer.Release();

            // Leaves the collider at its start size between waves.
            m_sphereCollider.radius = m_startRadius;
        }

        protected virtual void DealDamage(Trigger trigger, BaseDamageable target)
        {
            Vector3 hitPoint =
                GetHitPoint(trigger.transform.position, target.transform.position, m_sphereCollider.radius);
            
            m_damageDealer.DamageHandler = trigger.GetDamageHandler();
            m_damageDealer.DealTo(target, trigger, hitPoint);
            m_damageDealer.ResetData();
        }
        
        /// <summary>
        /// Returns where the wave front meets the line toward the target. Outside the radius, this
        /// is the point on the sphere toward the target; inside, it is one unit back from the
        /// target toward the center. For example, with the center at the origin and the target at
        /// (10,0,0), radius 4 gives (4,0,0) and radius 12 gives (9,0,0).
        /// </summary>
        protected static Vector3 GetHitPoint(Vector3 center, Vector3 targetPosition, float radius)
        {
            Vector3 delta = targetPosition - center;
            Vector3 direction = delta.normalized;

            if (delta.magnitude > radius)
            {
                return center + radius * direction;
            }

            return targetPosition - direction;
        }
    }
}
