/*
 * Spends all of the owner's morale in one burst. It plays an optional explosion effect and sound,
 * deals a morale-scaled area hit, runs a second buff dealer, and heals the owner by a morale-based
 * fraction of max health. It then clears morale, resets cooldown and consumes energy. AfterCreated
 * caches two layer and target-mask pairs and pops both dealers, which are held until Destroy
 * releases them. Execute switches the skill's own masks between the two pairs before each dealer
 * runs.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class CantTouchItActiveSkill : BaseActiveSkill<CantTouchItActiveSkillConfig>
    {
        private LayerMask m_buffLayer;
        private TargetBitMask m_buffTargetMask;
        private LayerMask m_damageLayer;
        private TargetBitMask m_damageTargetMask;

        private BaseDamageDealer m_aoeDamageDealer;
        private BaseDamageDealer m_buffDamageDealer;
        private BaseDamageable m_damageable;

        public CantTouchItActiveSkill(CantTouchItActiveSkillConfig config) : base(config) { }

        public override void AfterCreated()
        {
            base.AfterCreated();
            m_buffLayer = Config.SkillLayer;
            m_buffTargetMask = Config.SkillTargetMask;
            // Read after base.AfterCreated, so the damage pair is whatever the base left on the
            // skill. Execute restores it before each area hit, because the buff pair overwrites
            // it.
            m_damageLayer = LayerMask;
            m_damageTargetMask = TargetMask;
            m_aoeDamageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
            m_buffDamageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.StabilityDealerConfig).Pop();
            m_damageable = Owner.Value.Damageable;
        }

        public override void Destroy()
        {
            base.Destroy();
            m_aoeDamageDealer.Release();
            m_buffDamageDealer.Release();
        }

        public override bool Execute()
        {
            // Read once, before RemoveAllMorale, so both formulas see the same count.
            var moraleCount = SkillUtils.GetMoraleCount(Owner.Value);

            if (Config.ExplosionEffect.IsValid)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ExplosionEffect).Pop().Play(Owner.Value.transform);
                Config.ExplosionEvent.Post(Owner.Value.gameObject);
            }

            LayerMask = m_damageLayer;
            TargetMask = m_damageTargetMask;

            var contactPoint = Owner.Value.transform.position;
            var multiplier = Config.DamageMultiplierFormula.Calculate(moraleCount);
            m_aoeDamageDealer.DamageHandler = GetSkillDamageHandler().ApplyDamageMultiplier(multiplier);
            m_aoeDamageDealer.DealTo(m_damageable, this, contactPoint);
            m_aoeDamageDealer.ResetData();

            // Execute ends with the buff pair still set on the skill.
            LayerMask = m_buffLayer;
            TargetMask = m_buffTargetMask;

            m_buffDamageDealer.DamageHandler = GetSkillDamageHandler();
            m_buffDamageDealer.DealTo(m_damageable, this, contactPoint);
            m_buffDamageDealer.ResetData();

            var healPercent = Config.HealPercentageFormula.Calculate(moraleCount);
            // Example: a formula result of 0.25 with MaxValue 200 heals 50.
            var healValue = healPercent * m_damageable.HealthLogic.MaxValue;
            m_damageable.Heal(healValue);

            SkillUtils.RemoveAllMorale(Owner.Value);

            ResetCooldown();
            ReduceEnergy();

            return false;
        }
    }
}
