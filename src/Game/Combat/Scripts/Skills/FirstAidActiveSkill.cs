/*
 * Active skill that heals the owner by a fraction of maximum health, plays the heal and
 * debuff-removal effects, and calls SkillUtils.RemoveRandomBuffFromDamageable on the owner, all
 * within one Execute. AfterCreated has to run first, because it caches the owner transform and the
 * VFX container that the effects are played on.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class FirstAidActiveSkill : BaseActiveSkill<FirstAidActiveSkillConfig>
    {
        private Transform m_playerTransform;
        private Transform m_container;

        public FirstAidActiveSkill(FirstAidActiveSkillConfig config) : base(config) { }

        public override void AfterCreated()
        {
            base.AfterCreated();

            m_playerTransform = Owner.Value.transform;
            // Looks up the container by the treatment-container ID in the weapon logic's
            // Containers.
            m_container = WeaponLogic.Containers[HumanoidWeaponLogic.VFX_TREATMENT_CONTAINER_ID];
        }

        public override bool Execute()
        {
            // The effects and the sound play before the heal is applied.
            PlayVfxAndSound();
            
            Heal();
            
            SkillUtils.RemoveRandomBuffFromDamageable(Owner.Value.Damageable);

            // Returns false: the skill finishes in a single call.
            return false;
        }
        
        private void Heal()
        {
            // The formula result is a fraction of maximum health: 0.25 × 200 max health heals 50.
            float value = SkillUtils.Calculate(this, Config.AttributeFormula) * Owner.Value.HealthLogic.MaxValue;
            Owner.Value.Damageable.Heal(value);
            
            // Energy is spent and the cooldown restarted as part of the heal step.
            ReduceEnergy();
            ResetCooldown();
        }

        private void PlayVfxAndSound()
        {
            // Aesthetics
            if (Config.HealingVisualEffect.IsValid)
            {
                // The healing effect follows the owner's transform, while the debuff effect below
                // plays on the treatment container.
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.HealingVisualEffect).Pop().Play(m_playerTransform);
            }
            
            if (Config.RemoveDebuffVisualEffect.IsValid)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.RemoveDebuffVisualEffect).Pop().Play(m_container);
            }
            
            Config.HealingEvent.Post(Owner.Value.gameObject);
        }
    }
}
