/*
 * Scans a cone in front of the owner. For each damageable found with a LOCK_ON status effect, it
 * removes those lock-on debuffs, plays an explosion effect and sound on that target, and deals
 * configured damage to it. A single damage dealer component is created on the owner in
 * AfterCreated, reused for every hit, and destroyed in Destroy. Execute runs the scan, then starts
 * the cooldown and spends energy. The scanning effect and sound play on every cast, whether or not
 * anything was hit.
 */
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.Assertions;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "KillSwitchActiveSkillConfig", menuName = "Skills/Active/KillSwitchActiveSkillConfig")]
    public class KillSwitchActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField]
        private BaseDamageDealerConfig m_damageDealerConfig;
        
        /// <summary>
        /// Limited to 0..360 in the inspector and passed with the radius to the cone search.
        /// </summary>
        [SerializeField, Range(0, 360)]
        private float m_searchAngle;
        
        [SerializeField, Min(0)]
        private float m_searchRadius;
        
        [SerializeField]
        private SelfManagedVfx m_scanningVfx;
        
        [SerializeField]
        private SelfManagedVfx m_explosionVfx;
        
        /// <summary>
        /// Added to the effect's localPosition after Play, so it shifts the effect from wherever
        /// Play placed it.
        /// </summary>
        [SerializeField]
        private Vector3 m_explosionVfxOffset;

        [SerializeField]
        private AK.Wwise.Event m_scanningEvent;
        
        [SerializeField]
        private AK.Wwise.Event m_explosionEvent;
        
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

        public float SearchAngle => m_searchAngle;

        public float SearchRadius => m_searchRadius;

        public SelfManagedVfx ScanningVfx => m_scanningVfx;

        public SelfManagedVfx ExplosionVfx => m_explosionVfx;

        public Vector3 ExplosionVfxOffset => m_explosionVfxOffset;

        public AK.Wwise.Event ScanningEvent => m_scanningEvent;

        public AK.Wwise.Event ExplosionEvent => m_explosionEvent;

        public override BaseSkill Create()
        {
            return new KillSwitchActiveSkill(this);
        }
    }
    
    public class KillSwitchActiveSkill : BaseActiveSkill<KillSwitchActiveSkillConfig>
    {
        /// <summary>
        /// One dealer serves every target; its DamageHandler is reassigned before each DealTo.
        /// </summary>
        private BaseDamageDealer m_damageDealer;
        
        public KillSwitchActiveSkill(KillSwitchActiveSkillConfig config) : base(config)
        {
        }

        public override void AfterCreated()
        {
            base.AfterCreated();
            
            m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
        }

        public override void Destroy()
        {
            base.Destroy();

            Object.Destroy(m_damageDealer);
        }

        public override bool Execute()
        {
            KillSwitch();
            
            // The cooldown and energy cost apply even when the scan finds no targets.
            ResetCooldown();
            ReduceEnergy();

            return false;
        }
        
        private void KillSwitch()
        {
            Transform ownerTransform = Owner.Value.transform;

            // The cone is oriented by the owner's position, forward and up vectors, and is
            // filtered by the skill's LayerMask and TargetMask.
            IEnumerable<BaseDamageable> targets = TargetableSearch<BaseDamageable>.GetTargets
            (
                ownerTransform.position, 
                ownerTransform.forward, 
                ownerTransform.up,
                Config.SearchAngle, 
                Config.SearchRadius,
                LayerMask, 
                TargetMask
            );
            
            foreach (var target in targets)
            {
                var statusEffectGroup = target.StatusEffectTypeProvider.GetFlags();
                // Only targets whose flags include a lock-on get the removal, explosion and
                // damage; other targets in the cone are left alone.
                if (statusEffectGroup.HasFlag(StatusEffectType.LOCK_ON))
                {
                    RemoveLockOn(target);
                } 
            }
            
            Config.ScanningEvent.Post(ownerTransform.gameObject);
            BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ScanningVfx).Pop().Play(ownerTransform.position);
        }
        
        private void RemoveLockOn(BaseDamageable damageable)
        {
            // Matches are collected into a separate list and detached in a second pass, so the
            // debuff collection is not changed while it is being enumerated.
            List<CombatStatsStatusEffect> toRemove = new();
            // Only the DEBUFF group is searched; lock-on effects held in any other group stay
            // attached.
            foreach (var statusEffect in damageable.CombatStatsStatusEffects[StatusEffectGroupType.DEBUFF])
            {
                if (statusEffect.Config.StatusEffectType == StatusEffectType.LOCK_ON)
                {
                    toRemove.Add(statusEffect);
                }
            }

            foreach (var affect in toRemove)
            {
                damageable.Deattach(affect);
            }

            var vfxInstance = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ExplosionVfx).Pop();
            vfxInstance.Play(damageable.transform);
            vfxInstance.transform.localPosition += Config.ExplosionVfxOffset;
            
            Config.ExplosionEvent.Post(damageable.gameObject);
            
            // Damage is dealt after the lock-on debuffs are removed.
            DealDamage(damageable);
        }
        
        private void DealDamage(BaseDamageable damageable)
        {   
            m_damageDealer.DamageHandler = GetSkillDamageHandler();
            m_damageDealer.DealTo(damageable, this, Owner.Value.transform.position, damageable.DamageAffects);
        }
    }
}
