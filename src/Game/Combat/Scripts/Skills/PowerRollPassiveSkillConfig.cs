/*
 * Asset holding the formula for how much the power roll skill subtracts from the owner's roll
 * cooldown multiplier. Create returns a new skill bound to it.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "PowerRollPassiveSkillConfig", menuName = "Skills/Passive/PowerRollPassiveSkillConfig", order = 0)]
	public class PowerRollPassiveSkillConfig : BasePassiveSkillConfig
	{
		[SerializeField]
		private AttributeFormula m_cooldownReduction;

		public AttributeFormula CooldownReduction => m_cooldownReduction;

		public override BaseSkill Create()
		{
			return new PowerRollPassiveSkill(this);
		}
	}
}
