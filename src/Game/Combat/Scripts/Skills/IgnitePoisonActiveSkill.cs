/*
 * Detonates poison on nearby targets. Execute plays a scanning sound and effect at the owner and
 * searches the area around it. Each found target whose status flags include POISONED gets an
 * explosion effect sized to its collider and a deal from the dealer that AfterCreated put on the
 * owner's game object. Energy and cooldown are spent on every Execute, whether or not any target
 * was poisoned.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;
using StatusEffectType = Game.Combat.Scripts.Weapons_New.StatusEffects.Base.StatusEffectType;

namespace Game.Combat.Scripts.Skills
{
    public class IgnitePoisonActiveSkill : BaseActiveSkill<IgnitePoisonActiveSkillConfig>
    {
        private BaseDamageDealer m_damageDealer;

        public IgnitePoisonActiveSkill(IgnitePoisonActiveSkillConfig config) : base(config)
        {
            // Pre-fills the pool with the configured population so explosions need not
            // instantiate; skipped when no explosion effect is set.
            if (Config.ExplosionVisualEffect.IsValid)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Populate(Config.ExplosionVisualEffect.Value, Config.ExplosionVisualEffect.Population);
            }
        }

        public override void AfterCreated()
        {
            base.AfterCreated();
            
            // One dealer component on the owner is reused for every target and destroyed with the
            // skill.
            m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
        }

        public override void Destroy()
        {
            base.Destroy();

            Object.Destroy(m_damageDealer);
        }

        public override bool Execute()
        {
            var trans = Owner.Value.transform;
            Config.ScanningEvent.Post(trans.gameObject);
            BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ScanningVfx).Pop().Play(trans.position);
            // The search is centred on the owner, oriented by its forward and up vectors, limited
            // by SearchAngle and SearchRadius, and filtered by layers and target mask.
            var targets = TargetableSearch<BaseDamageable>.GetTargets(trans.position, trans.forward, trans.up, Config.SearchAngle,
                Config.SearchRadius, Config.SkillLayers, Config.SkillTargetMask);
            for (int i = 0; i < targets.Count; i++)
            {
                var target = targets[i];
                if (target.StatusEffectTypeProvider.GetFlags().HasFlag(StatusEffectType.POISONED))
                {
                    DealDamage(target);
                }
            }

            ReduceEnergy();
            ResetCooldown();
            
            return false;
        }

        private void DealDamage(BaseDamageable damageable)
        {
            PlayVfx(damageable);
            Config.ExplosionEvent.Post(damageable.gameObject);
            
            // A fresh skill damage handler is assigned before each deal, not once per Execute.
            m_damageDealer.DamageHandler = GetSkillDamageHandler();
            m_damageDealer.DealTo(damageable, this, damageable.transform.position, damageable.DamageAffects);
        }

        private void PlayVfx(BaseDamageable damageable)
        {
            void Setup(BaseVfx vfx)
            {
                var bounds = damageable.Collider.bounds;
                // Uniform scale is the length of the bounds' half-size vector, so extents (1, 1,
                // 1) give about 1.73 and the blast grows with the target.
                var extent = bounds.extents.magnitude;
                var trans = vfx.transform;
                trans.position = bounds.center;
                trans.localScale = Vector3.one * extent;
            }
            
            if (Config.ExplosionVisualEffect.IsValid)
            {
                var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ExplosionVisualEffect.Value).Pop();
                Setup(vfx);
                vfx.Play();
            }
        }
    }
}
