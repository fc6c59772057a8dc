/*
 * Pooled shield damageable that counts its LifeTime down each frame. It shows an impact effect on
 * every hit and a fragile effect once health falls below a share of its maximum, and Destroy
 * raises ReleaseEvent so the pool can reclaim it.
 */
using System;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.AI
{
    public class AnomalyShieldDamageable : BaseDamageable, IReleasable<AnomalyShieldDamageable>
    {
        [SerializeField] private Vector3 m_offset;
        [SerializeField] private float m_fragileRatio;
        [SerializeField] private VisualEffect m_impactVfx;
        [SerializeField] private VisualEffect m_fragileVfx;
        [SerializeField] private SelfManagedVfxNullable m_destructionVfx;
        [SerializeField] private AK.Wwise.Event m_generateEvent;
        [SerializeField] private AK.Wwise.Event m_brokenEvent;
        
        public float LifeTime { get; set; } = 0;
        
        public event Action<AnomalyShieldDamageable> ReleaseEvent;

        protected override void OnEnable()
        {
            base.OnEnable();
            m_generateEvent.Post(gameObject);
        }

        private void Update()
        {
            // Once the countdown reaches zero, the shield takes damage equal to its current
            // health.
            LifeTime -= Time.deltaTime;
            if (LifeTime <= 0)
            {
                Damage(Health);
            }
        }

        private void LateUpdate()
        {
            // World rotation is reset every frame so the shield stays upright whatever its parent
            // does.
            transform.rotation = Quaternion.identity;
        }

        public override float Damage(DamageHandler damageHandler)
        {
            m_impactVfx.gameObject.SetActive(true);   
            m_impactVfx.Play();
            float damage = base.Damage(damageHandler);
            // With a max of 250 and a ratio of 0.3, the fragile effect appears once health drops
            // below 75.
            float fragileValue = HealthLogic.MaxValue * m_fragileRatio;
            if (Health < fragileValue)
            {
                m_fragileVfx.gameObject.SetActive(true);
            }
            return damage;
        }

        public void ResetShield()
        {
            m_fragileVfx.gameObject.SetActive(false);
        }

        public void Destroy()
        {
            // Needs a parent, since the effect is placed at the parent's position and rotation.
            BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_destructionVfx.Value).Pop()
                .Play(transform.parent.position, transform.parent.rotation);
            m_brokenEvent.Post(gameObject);
            ReleaseEvent?.Invoke(this);
        }
    }
}
