/*
 * Passive skill that attaches its own copy of the config's damage affect as a final affect on its
 * owner's damageable. Each time that affect reports activation, the skill detaches it and deals
 * damage through a pooled dealer, and the next Execute attaches it again. Destroy drops the event
 * subscription and detaches the affect if it is still attached.
 */
using Oblelin.Game;
using Game.AI.Scripts;
using Game.Combat.Missions;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class HyperCubeArtifactPassiveSkill : BasePassiveSkill<HyperCubeArtifactPassiveSkillConfig>
    {
        private bool m_affectAttached = false;
        private HyperCubeArtifactDamageAffect m_affect;
        
        public HyperCubeArtifactPassiveSkill(HyperCubeArtifactPassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            
            // A copy is used so owners sharing one config asset never share the affect, its owner,
            // handler or listeners.
            m_affect = (HyperCubeArtifactDamageAffect)Config.Affect.GetCopy();
            m_affect.Owner = Owner;
            m_affect.GetDamageHandler = GetSkillDamageHandler;
            m_affect.AffectActivated += OnAffectActivated;
            
            LayerMask = Config.SkillLayers;
            TargetMask = Config.SkillTargetMask;
        }

        public override void Destroy()
        {
            base.Destroy();

            m_affect.AffectActivated -= OnAffectActivated;
            
            // Detaches only while Execute's attachment is still in place, meaning the affect has
            // not fired since.
            if (m_affectAttached)
                Owner.Value.Damageable.DeattachFinalAffect(m_affect);
        }

        /// <summary>
        /// Attaches only when not already attached, and a repeat call returns at once without
        /// resetting the cooldown; both paths return false.
        /// </summary>
        public override bool Execute()
        {
            if (m_affectAttached)
                return false;
            
            Owner.Value.Damageable.AttachFinalAffect(m_affect);
            m_affectAttached = true;
            ResetCooldown();
            return false;
        }

        private void OnAffectActivated()
        {
            var ai = Owner.Value;
            var damageable = ai.Damageable;

            damageable.DeattachFinalAffect(m_affect);
            m_affectAttached = false;

            // The dealer comes from the pool keyed by the config's dealer config and is released
            // right after the hit.
            var damageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();

            damageDealer.DamageHandler = GetSkillDamageHandler();
            // The target is the owner's own damageable, hit at the owner's position with that
            // damageable's current damage affects.
            damageDealer.DealTo(damageable, this, ai.transform.position, damageable.DamageAffects);
            damageDealer.Release();
        }
    }
}
