/*
 * Holds the ShowMustGoOn heal settings as a ScriptableObject asset. Create builds the runtime
 * skill with this config passed in.
 */
using System.Collections;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "ShowMustGoOnPassiveSkillConfig",
		menuName = "Skills/Passive/ShowMustGoOnPassiveSkillConfig", order = 0)]
	public class ShowMustGoOnPassiveSkillConfig : BasePassiveSkillConfig
	{
		/// <summary>
		/// SerializeReference lets the asset store any BaseFormula subclass here. The field starts
		/// out as a FormulaReturnsOne instance.
		/// </summary>
		[SerializeReference] private BaseFormula m_healPercentageFormula = new FormulaReturnsOne();

		public BaseFormula HealPercentageFormula => m_healPercentageFormula;

		public override BaseSkill Create()
		{
			return new ShowMustGoOnPassiveSkill(this);
		}

		private static IEnumerable FormulaEnumerable => FormulaSelectorContainer.GetFormulaSelector();
	}
}
