/*
 * Asset for the perfection skill. It holds a damage affect, serialized by reference so a subclass
 * instance keeps its type, which the skill attaches to the owner's dealt damage. It also holds the
 * formula for the heal as a fraction of max health.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "PerfectionPassiveSkillConfig", menuName = "Skills/Passive/PerfectionPassiveSkillConfig", order = 0)]
	public class PerfectionPassiveSkillConfig : BasePassiveSkillConfig
	{
		[SerializeReference]
		private BaseDamageAffect m_affect;

		[SerializeField]
		private AttributeFormula m_healingFormula;

		public BaseDamageAffect Affect => m_affect;

		public AttributeFormula HealingFormula => m_healingFormula;

		public override BaseSkill Create()
		{
			return new PerfectionPassiveSkill(this);
		}
	}
}
