/*
 * Runs an expanding spherical wave. TickStart grows the radius at SpreadSpeed and pushes it to the
 * model's effect. Tick overlaps a sphere of that radius and handles each damageable once over the
 * wave's life. TickEnd tears the wave down when the radius passes MaxRadius. Enabling and
 * disabling start and stop the wave effect.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Oblelin.Game.AI;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class Shockwave : ContinuousDamageSource<ShockwaveConfig, ShockwaveModel>
    {
        /// <summary>
        /// Serialized, but Init overwrites it with Config.InitialRadius.
        /// </summary>
        [SerializeField] private float m_radius;
        
        /// <summary>
        /// Uses the shared default buffer, which Tick clears after each use.
        /// </summary>
        private static NonAllocRaycast NON_ALLOC_RAYCAST => NonAllocRaycast.DEFAULT;
        /// <summary>
        /// Never cleared here, so a damageable handled once is skipped on later ticks.
        /// </summary>
        private HashSet<BaseDamageable> m_damageables = new HashSet<BaseDamageable>();
        private int m_collisionCount;
        
        public override void Init()
        {
            base.Init();
            m_radius = Config.InitialRadius;
        }
        
        protected override void Tick()
        {
            m_collisionCount = 0;
            NON_ALLOC_RAYCAST.SphereOverlap(transform.position, m_radius, LayerMask);
            int count = NON_ALLOC_RAYCAST.Count;
            for (int i = 0; i < count; i++)
            {
                // The loop stops once m_collisionCount, updated by reference through
                // HandleCollision, exceeds Config.MaxCollisionsCount.
                if (m_collisionCount > Config.MaxCollisionsCount)
                {
                    break;
                }
                
                Collider other = NON_ALLOC_RAYCAST.Results[i].Collider;
                if (!Map< Collider, BaseDamageable >.TryGetValue(other, out BaseDamageable d) || !m_damageables.Contains(d))
                {
                    m_damageables.Add(d);
                    HandleCollision(other, other.transform.position, ref m_collisionCount);
                }
            }
            
            NON_ALLOC_RAYCAST.Clear();
        }

        protected override void TickStart()
        {
            base.TickStart();
            // Example: with SpreadSpeed 10 and deltaTime 0.02, the radius grows by 0.2 per frame;
            // going from 0.1 to 6 takes about 0.59 seconds.
            m_radius += Config.SpreadSpeed * Time.deltaTime;
            Model.SetRadius(m_radius);
        }

        protected override void TickEnd()
        {
            if (m_radius > Config.MaxRadius)
            {
                // The parent object is destroyed first, then the source is disabled, which stops
                // the effect through AfterDisable, and then destroyed.
                Destroy(ParentTransform.gameObject);
                Disable();
                Destroy();
            }
        }

        protected override void AfterEnable()
        {
            base.AfterEnable();
            Model.WaveVfx.Play();
        }

        protected override void AfterDisable()
        {
            base.AfterDisable();
            Model.WaveVfx.Stop();
        }
    }
}
