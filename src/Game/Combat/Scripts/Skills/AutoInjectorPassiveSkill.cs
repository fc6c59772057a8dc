/*
 * Reacts each time the owner's event context raises SkillEvents.ACTIVE_SKILL_INIT with a skill,
 * provided this passive is off cooldown. Init finds the owner's active-skill and energy registries
 * and adds one handler to a shared delegate for each registry that exists. A trigger runs those
 * handlers, deals the morale-free self-damage and then restarts the cooldown. Init must run before
 * any event arrives, because it builds the delegate and the damage dealer. Destroy removes the
 * listener and destroys the damage dealer.
 */
using General.DataStructures;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player;

namespace Game.Combat.Scripts.Skills
{
    public class AutoInjectorPassiveSkill : BasePassiveSkill<AutoInjectorPassiveSkillConfig>
    {
        /// <summary>
        /// Multicast delegate holding ApplyActiveSkills, ApplyEnergyRecharge, both or neither,
        /// depending on which owner registries Init found. It stays null when neither is present.
        /// </summary>
        private System.Action<BaseSkill> m_applyAction;
        
        private BaseActiveSkillLogic m_activeSkillLogic;
        private EnergyLimiterLogic m_energyLogic;
        
        private BaseDamageDealer m_damageDealer;
        
        public AutoInjectorPassiveSkill(AutoInjectorPassiveSkillConfig config) : base(config) { }
        
        public override void Init()
        {
            base.Init();

            // Reduce cooldown of active skills
            if (Map<int, BaseActiveSkillLogic>.Contains(Owner.Value.GetHashCode()))
            {
                // Both registries are looked up by the owner's hash code, so the lookup only
                // succeeds if the owner registered under that same key before this Init ran.
                m_activeSkillLogic = Map<int, BaseActiveSkillLogic>.Get(Owner.Value.GetHashCode());
                m_applyAction += ApplyActiveSkills;
            }

            // Recharge energy for active skills
            if (Map<int, EnergyLimiterLogic>.Contains(Owner.Value.GetHashCode()))
            {
                m_energyLogic = Map<int, EnergyLimiterLogic>.Get(Owner.Value.GetHashCode());
                m_applyAction += ApplyEnergyRecharge;
            }
            
            LayerMask = Config.SkillLayers;
            TargetMask = Config.SkillTargetMask;
            
            // Create damage dealer
            m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);

            // We call this at the end to not interfere with any execution order
            EventBus.WithContext(Owner).AddListener<BaseSkill>(SkillEvents.ACTIVE_SKILL_INIT, AutoInjector);
        }

        public override void Destroy()
        {
            base.Destroy();
            
            // The damage dealer was created on the owner's GameObject in Init, so it has to be
            // destroyed explicitly here.
            UnityEngine.Object.Destroy(m_damageDealer);
            
            EventBus.WithContext(Owner).RemoveListener<BaseSkill>(SkillEvents.ACTIVE_SKILL_INIT, AutoInjector);
        }

        /// <summary>
        /// Cuts the cooldown of every active skill except the one that raised the event. With
        /// skills A, B and C where B triggered, only A and C get ReduceCooldown(value).
        /// </summary>
        private void ApplyActiveSkills(BaseSkill executedSkill)
        {
            var value = SkillUtils.Calculate(this, Config.CooldownAttributeFormula);
            var skills = m_activeSkillLogic.GetSkills();

            for (int i = 0; i < skills.Count; i++)
            {
                var skill = skills[i];
                if (skill == executedSkill)
                {
                    continue;
                }
                
                skill.ReduceCooldown(value);
            }
        }

        private void ApplyEnergyRecharge(BaseSkill executedSkill)
        {
            var value = SkillUtils.Calculate(this, Config.EnergyRechargeAttributeFormula);
            m_energyLogic.RechargeByValue(value);
        }

        private void ApplyMorale()
        {
            var damageable = Owner.Value.Damageable;
            // The handler is replaced on each call with the skill handler with morale disabled, so
            // the self-hit carries no morale effect.
            m_damageDealer.DamageHandler = GetSkillDamageHandler().DisableMorale();
            // Target and damage source are the owner itself, at the owner's current position.
            m_damageDealer.DealTo(damageable, this, Owner.Value.transform.position, damageable.DamageAffects);
        }

        private void AutoInjector(BaseSkill executedSkill)
        {
            if (IsCooldown)
            {
                return;
            }
            
            // The null-conditional call skips the registry handlers when Init found neither
            // registry, but the self-damage below still runs.
            m_applyAction?.Invoke(executedSkill);
            ApplyMorale();
            
            // The cooldown starts only after a trigger is applied, so events that arrive while it
            // is running change nothing.
            ResetCooldown();
        }

        /// <summary>
        /// Returns false: all the work happens in the event handler, not in Execute.
        /// </summary>
        public override bool Execute()
        {
            return false;
        }
    }
}
