/*
 * Passive skill that listens for damage dealt in the owner's event context. When the damaged
 * target is burning and this skill is off cooldown, it calculates a bonus from a formula and
 * reduces the cooldown of every skill held by the owner's active skill logic, then restarts its
 * own cooldown. The active skill logic is looked up once, in Init.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using General.DataStructures;

namespace Game.Combat.Scripts.Skills
{
    public class WildfirePassiveSkill : BasePassiveSkill<WildfirePassiveSkillConfig>
    {
        private BaseActiveSkillLogic m_activeSkillsLogic;
        /// <summary>
        /// False when the owner had no active skill logic at Init; in that case the skill never
        /// acts.
        /// </summary>
        private bool m_hasActiveSkillLogic;

        public WildfirePassiveSkill(WildfirePassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            // The lookup is keyed by the owner's hash code.
            if (Map<int, BaseActiveSkillLogic>.Contains(Owner.Value.GetHashCode()))
            {
                m_activeSkillsLogic = Map<int, BaseActiveSkillLogic>.Get(Owner.Value.GetHashCode());
                m_hasActiveSkillLogic = true;
            }

            EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Wildfire);
        }

        public override void Destroy()
        {
            base.Destroy();
            EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, Wildfire);
        }

        public override bool Execute()
        {
            return false;
        }

        private void Wildfire(BaseDamageEventArgs args)
        {
            // The cooldown is checked before the target, so hits during cooldown do nothing.
            if (IsCooldown || !m_hasActiveSkillLogic)
            {
                return;
            }

            // Hits on targets that are not burning are ignored without using the cooldown.
            if (!args.Damageable.StatusEffectTypeProvider.HasFlag(StatusEffectType.BURNING))
            {
                return;
            }

            // The same bonus is applied to every active skill.
            var bonus = SkillUtils.Calculate(this, Config.CooldownBonusFormula);
            ReduceActiveSkillCooldown(bonus);
            ResetCooldown();
        }

        private void ReduceActiveSkillCooldown(float bonus)
        {
            // The skill list is read again on each trigger.
            var activeSkills = m_activeSkillsLogic.GetSkills();
            for (var i = 0; i < activeSkills.Count; i++)
            {
                activeSkills[i].ReduceCooldown(bonus);
            }
        }
    }
}
