/*
 * Heals the owner a little on each Execute call while it holds a morale buff, is alive and the
 * skill is off cooldown. Init must run first, because Execute reads the damageable cached there.
 * The heal rate comes from the config formula applied to the morale count. Execute returns false
 * on every path.
 */
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	public class ShowMustGoOnPassiveSkill : BasePassiveSkill<ShowMustGoOnPassiveSkillConfig>
	{
		private Oblelin.Game.AI.BaseDamageable m_damageable;

		public ShowMustGoOnPassiveSkill(ShowMustGoOnPassiveSkillConfig config) : base(config)
		{
		}

		public override void Init()
		{
			base.Init();
			m_damageable = Owner.Value.Damageable;
		}

		public override bool Execute()
		{
			if (IsCooldown)
			{
				return false;
			}

			if (!SkillUtils.HasMoraleBuff(Owner.Value))
			{
				return false;
			}

			if (m_damageable.Health <= 0.0f)
			{
				return false;
			}

			var moraleCount = SkillUtils.GetMoraleCount(Owner.Value);
			var healPercentage = Config.HealPercentageFormula.Calculate(moraleCount);
			var characterDependentHealingMultiplier = 1 + Owner.Value.CombatStats.HealingSkillsEfficiencyMultiplierBonus;
			// The heal scales with frame time and max health: a rate of 0.02, a bonus of 0.5, a
			// deltaTime of 0.016 and 1000 max health give 0.02 × 1.5 × 0.016 × 1000 = 0.48 health
			// this frame.
			var healAmount = healPercentage * characterDependentHealingMultiplier * Time.deltaTime * Owner.Value.HealthLogic.MaxValue;
			m_damageable.HealthLogic.HealByValue(healAmount);

			return false;
		}
	}
}
