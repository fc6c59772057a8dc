/*
 * Keeps a one-shot shield effect on the owner. Execute attaches this skill's own copy of the
 * configured affect. When that affect fires, OnAffectActivated detaches it, sets health to a fixed
 * fraction of max, deals a morale-scaled hit through a pooled dealer and clears morale. The
 * m_affectAttached flag links the two, so the affect is never attached twice and can be attached
 * again after it fires. Destroy unsubscribes, detaches the affect if it is still attached and
 * releases the dealer.
 */
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class CharacterShieldPassiveSkill : BasePassiveSkill<CharacterShieldPassiveSkillConfig>
    {
        /// <summary>
        /// True from the moment Execute attaches the affect until the affect fires. While it is
        /// set, Execute returns early, so the cooldown does not restart.
        /// </summary>
        private bool m_affectAttached;
        private CharacterShieldDamageAffect m_affect;
        private BaseDamageDealer m_damageDealer;
        private BaseDamageable m_damageable;

        public CharacterShieldPassiveSkill(CharacterShieldPassiveSkillConfig config) : base(config) { }

        public override void Init()
        {
            base.Init();
            LayerMask = Config.SkillLayers;
            TargetMask = Config.SkillTargetMask;
            m_damageable = Owner.Value.Damageable;

            // A copy is used so owners sharing one config asset never answer each other's
            // activations.
            m_affect = (CharacterShieldDamageAffect)Config.Affect.GetCopy();
            m_affect.AffectActivated += OnAffectActivated;
            m_damageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
        }

        public override void Destroy()
        {
            base.Destroy();
            m_affect.AffectActivated -= OnAffectActivated;
            if (m_affectAttached)
            {
                m_damageable.DeattachFinalAffect(m_affect);
            }
            m_damageDealer.Release();
        }

        public override bool Execute()
        {
            if (m_affectAttached) return false;

            m_damageable.AttachFinalAffect(m_affect);
            m_affectAttached = true;
            ResetCooldown();
            return false;
        }

        private void OnAffectActivated()
        {
            if (Config.HealVfx.IsValid)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.HealVfx).Pop().Play(m_damageable.transform);
                Config.HealEvent.Post(m_damageable.gameObject);
            }

            m_damageable.DeattachFinalAffect(m_affect);
            // Assigns rather than adds: with MaxValue 200 and HealPercentage 0.3, health becomes
            // 60 even if it was higher.
            m_damageable.Health = m_damageable.HealthLogic.MaxValue * Config.HealPercentage;
            m_affectAttached = false;

            var damagePoint = m_damageable.transform.position;
            // The multiplier reads morale before RemoveAllMorale below clears it.
            m_damageDealer.DamageHandler = GetSkillDamageHandler().ApplyFormulaMultiplier(GetFormulaMultiplier());
            m_damageDealer.DealTo(m_damageable, this, damagePoint, m_damageable.DamageAffects);
            m_damageDealer.ResetData();

            SkillUtils.RemoveAllMorale(Owner.Value);
        }

        private float GetFormulaMultiplier()
        {
            var moraleCount = SkillUtils.GetMoraleCount(Owner.Value);
            return Config.ShieldMultiplierFormula.Calculate(moraleCount);
        }
    }
}
