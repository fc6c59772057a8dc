/*
 * Damage affect that builds damage stats from its serialized combat stats and applies them to the
 * target side of a damage handler.
 */
using System;
using Oblelin.Game.Character;
using Sirenix.OdinInspector;
using UnityEngine;
using Game.AI.Scripts;

namespace Game.Combat.Scripts.Weapons_New {
	[Serializable]
	public class AttachDamageStatsDamageAffect : BaseDamageAffect {
		[SerializeField]
		private CombatStatsComponent m_combatStats = new CombatStatsComponent();
		/// <summary>
		/// Created the first time Affect runs, then reused and refilled on later calls.
		/// </summary>
		private DamageStats m_damageStat;

		public CombatStatsComponent CombatStats {
			get => m_combatStats;
		}

		public override void Affect(DamageHandler damageHandler) {
			if (m_damageStat == null) {
				m_damageStat = new DamageStats();
			}
			// The stats are refreshed from CombatStats on every call before they are applied, so
			// changes to the component take effect on the next hit.
			m_damageStat.Apply(CombatStats);
			damageHandler.ApplyTargetDamageStats(m_damageStat);
		}

		/// <summary>
		/// MemberwiseClone would leave the copy sharing both reference fields, so the combat stats
		/// are copied and a fresh DamageStats is made. Without this, editing one copy's stats would
		/// change the original.
		/// </summary>
		public override BaseDamageAffect GetCopy() {
			var copy = (AttachDamageStatsDamageAffect) MemberwiseClone();
			copy.m_combatStats = new CombatStatsComponent(m_combatStats);
			copy.m_damageStat = new DamageStats();
			return copy;
		}
	}
}
