/*
 * Stores the SmashingIt settings as a ScriptableObject asset. These are the two area dealer
 * configs, an optional explosion effect with its Wwise sound event, and a morale multiplier
 * formula. The skill reads each of them through a getter. Create builds the runtime skill with
 * this config passed in.
 */
using System.Collections;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	[CreateAssetMenu(fileName = "SmashingItActiveSkillConfig",
		menuName = "Skills/Active/SmashingItActiveSkillConfig", order = 0)]
	public class SmashingItActiveSkillConfig : BaseActiveSkillConfig
	{
		/// <summary>
		/// Damage pass. The skill multiplies its handler by the morale formula result.
		/// </summary>
		[SerializeField] private AOEDamageDealerConfig m_damageDealerConfig;
		/// <summary>
		/// Second area pass. It gets the skill's handler without the morale multiplier.
		/// </summary>
		[SerializeField] private AOEDamageDealerConfig m_debuffDealerConfig;
		/// <summary>
		/// A nullable effect. The skill checks IsValid before popping and playing it.
		/// </summary>
		[SerializeField] private SelfManagedVfxNullable m_explosionEffect;
		[SerializeField] private AK.Wwise.Event m_explosionEvent;

		/// <summary>
		/// SerializeReference allows any BaseFormula subclass to be stored here. The field starts
		/// as a FormulaReturnsOne instance.
		/// </summary>
		[SerializeReference] private BaseFormula m_moraleMultiplierFormula = new FormulaReturnsOne();

		public AOEDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
		public AOEDamageDealerConfig DebuffDealerConfig => m_debuffDealerConfig;
		public BaseFormula MoraleMultiplierFormula => m_moraleMultiplierFormula;
		public SelfManagedVfxNullable ExplosionEffect => m_explosionEffect;
		public AK.Wwise.Event ExplosionEvent => m_explosionEvent;

		public override BaseSkill Create()
		{
			return new SmashingItActiveSkill(this);
		}

		private static IEnumerable FormulaEnumerable => FormulaSelectorContainer.GetFormulaSelector();
	}
}
