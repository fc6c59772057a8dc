/*
 * Damage area that, once initialised, damages every recorded collider at a fixed rate until its
 * configured lifetime runs out, then tears itself down. Collisions add colliders that map to a
 * damageable, trigger exits drop them, and a coroutine ticks damage over that set. Init starts the
 * damage and sound coroutines, the lifetime clock and the rain effect; Destroy stops them and
 * releases both effects before destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using General.DataStructures;

namespace Oblelin.Game.AI
{
    public class AcidRain : ColliderDamageSource<AcidRainConfig>
    {
        /// <summary>
        /// Colliders currently inside the area; a set keeps any collider from being damaged twice
        /// in one tick.
        /// </summary>
        private HashSet<Collider> m_colliders = new HashSet<Collider>();
        private BaseVfx m_acidRainVFX;
        private float m_lifeTime;
        private bool m_inited;
        private bool m_dealDamage = true;

        public BaseVfx CircleVFX { get; set; }

        public override void Destroy()
        {
            m_dealDamage = false;
            StopAllCoroutines();
            CircleVFX.Stop();
            CircleVFX.Release();
            // Detached first so that the pooled rain effect, if it is still a child, is not
            // destroyed along with this object.
            m_acidRainVFX.transform.parent = null;
            m_acidRainVFX.Stop();
            m_acidRainVFX.Release();
            m_inited = false;
            Destroy(gameObject);
        }

        public override void Enable()
        {
            base.Enable();
            m_colliders.Clear();
        }

        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            if  (!Map<Collider, BaseDamageable>.TryGetValue(collider, out var damagable)) return;
            m_colliders.Add(collider);
        }

        public override void Init()
        {
            base.Init();
            m_dealDamage = true;
            StartCoroutine(Damage());
            StartCoroutine(PlaySound());
            m_lifeTime = 0f;
            m_inited = true;
            m_acidRainVFX = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.RainVFX).Pop().Play(transform);
        }
        
        private void OnTriggerExit(Collider other)
        {
            if (m_colliders.Contains(other))
            {
                m_colliders.Remove(other);
            }
        }
        private IEnumerator PlaySound()
        {
            yield return new WaitForSeconds(Config.RainStartDelay);
            Config.RainStartEvent.Post(gameObject);
        }
        private IEnumerator Damage()
        {
            // The first tick runs as soon as Init starts the coroutine; with the default 0.5 s
            // rate and 5 s lifetime that gives about ten ticks.
            while (m_dealDamage)
            {
                foreach (var collider in m_colliders)
                {
                    if (collider != null)
                    {
                        DamageDealer.TryDealTo(collider, this, collider.transform.position);
                    }
                }
                yield return new WaitForSeconds(Config.DamageRate);   
            }            
        }

        private void FixedUpdate()
        {
            // Lifetime only advances after Init has run.
            if (!m_inited)
            {
                return;
            }
            
            m_lifeTime += Time.fixedDeltaTime;
            
            if (m_lifeTime >= Config.LifeTime)
            {
                Destroy();
            }
        }
    }
}
