/*
 * Conditional that succeeds when the character's current health, as a fraction of the HP stat from
 * CombatStatsDataProvider, is below m_normalizeValue.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Character;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI {

	public class HPLowerThan : Conditional
	{
		[SerializeField]
		private float m_normalizeValue;

		[SerializeField]
		private SharedCharacterLogic m_sharedCharacter;

		private BaseCharacterLogic m_characterLogic;
		private CombatStatsComponent m_combatStats;
		private CombatStatsDataProvider m_statsDataProvider;

		public override void OnAwake()
		{
			base.OnAwake();
			m_characterLogic = m_sharedCharacter.Value;
			// Falls back to the BaseCharacterLogic on this object when the shared variable is
			// empty.
			if (m_characterLogic == null)
			{
				m_characterLogic = GetComponent<BaseCharacterLogic>();
			}
		}

		public override void OnStart()
		{
			base.OnStart();
			m_combatStats = m_characterLogic.CombatStats;
			m_statsDataProvider = new CombatStatsDataProvider(m_combatStats);
		}

		public override TaskStatus OnUpdate()
		{
			float hp = m_statsDataProvider.GetHP();
			// A zero HP stat counts as low health and also avoids dividing by zero.
			if (hp == 0) return TaskStatus.Success;
			
			// E.g. health 30 of HP 100 gives 0.3, which succeeds when m_normalizeValue is 0.5.
			if (m_characterLogic.Damageable.Health / hp < m_normalizeValue)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}
	}
}
