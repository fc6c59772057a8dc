/*
 * Conditional that succeeds once the character's health has crossed a step boundary since the task
 * last ended. OnStart subscribes OnDamage to the damageable's receive-damage event, and OnDamage
 * splits the fraction of health lost into steps of m_dropPct and sets m_dropped when a hit moves
 * health into a new step. OnEnd clears the flag but unsubscribes only if a drop was seen, so a run
 * without a drop keeps listening; OnBehaviorComplete always unsubscribes.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI {
	
	public class IsHealthDropping : Conditional
	{
		[SerializeField]
		private SharedCharacterLogic m_character;

		[SerializeField]
		private SharedFloat m_dropPct;

		private bool m_dropped;
		/// <summary>
		/// Tracks the subscription so OnStart does not add the listener twice.
		/// </summary>
		private bool m_registered;

		private BaseDamageable m_damageable;
		private CombatStatsComponent m_combatStats;
		private CombatStatsDataProvider m_statsDataProvider;

		public override void OnAwake()
		{
			base.OnAwake();
			var characterLogic = m_character.Value;
			// Needs m_character set; unlike HPLowerThan there is no fallback to a component on
			// this object.
			m_damageable = m_character.Value.Damageable;
			m_combatStats = characterLogic.CombatStats;
			m_statsDataProvider = new CombatStatsDataProvider(m_combatStats);
		}

		public override void OnStart()
		{
			base.OnStart();
			if (!m_registered)
			{
				m_registered = true;
				EventBus.WithContext(m_damageable).AddListener<BaseDamageEventArgs>(DamageEvent.RECEIVE_DAMAGE_EVENT, OnDamage);
			}
		}

		public override TaskStatus OnUpdate()
		{
			if (m_dropped)
				return TaskStatus.Success;

			return TaskStatus.Failure;
		}

		private void OnDamage(BaseDamageEventArgs args)
		{
			float healthBefore = args.HealthBeforeDamage / m_statsDataProvider.GetHP();
			float healthCurrent = m_damageable.Health / m_statsDataProvider.GetHP();


			// E.g. with m_dropPct 0.25 and HP 100, going from 80 to 70 gives lost fractions 0.2
			// and 0.3, so steps 0 and 1 and m_dropped is set; 80 to 76 stays in step 0.
			var prevAmountOfDrops = Mathf.FloorToInt((1f - healthBefore) / m_dropPct.Value);
			var currAmountOfDrops = Mathf.FloorToInt((1f - healthCurrent) / m_dropPct.Value);

			if (prevAmountOfDrops != currAmountOfDrops)
			{
				m_dropped = true;
			}
		}

		public override void OnEnd()
		{
			base.OnEnd();
			if (m_dropped)
			{
				// After unsubscribing, the next OnStart registers again.
				EventBus.WithContext(m_damageable).RemoveListener<BaseDamageEventArgs>(DamageEvent.RECEIVE_DAMAGE_EVENT, OnDamage);
				m_registered = false;
			}
			m_dropped = false;
		}

		public override void OnBehaviorComplete()
		{
			EventBus.WithContext(m_damageable).RemoveListener<BaseDamageEventArgs>(DamageEvent.RECEIVE_DAMAGE_EVENT, OnDamage);
			m_registered = false;
			m_dropped = false;
		}
	}
}
