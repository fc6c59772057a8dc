/*
 * Asset holding the formula for how much the roll for initiative skill subtracts from each of the
 * owner's active skill cooldowns. Create returns a new skill bound to it.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "RollForInitiativePassiveSkillConfig", menuName = "Skills/Passive/RollForInitiativePassiveSkillConfig", order = 0)]
	public class RollForInitiativePassiveSkillConfig : BasePassiveSkillConfig
	{
		[SerializeField]
		private AttributeFormula m_cooldownBonus;

		public AttributeFormula CooldownBonusFormula => m_cooldownBonus;

		public override BaseSkill Create()
		{
			return new RollForInitiativePassiveSkill(this);
		}
	}
}
