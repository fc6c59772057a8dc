/*
 * Conditional that counts other characters known to CombatManager whose ThreatManager reports
 * threatened, optionally only those within range, and succeeds when the count reaches m_count.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI {

	public class HasEnoughCreaturesInCombat : Conditional
	{
		[SerializeField]
		private int m_count = 1;

		[SerializeField]
		private bool m_positionCheck;

		[SerializeField]
		private SharedFloat m_range;

		public override TaskStatus OnUpdate()
		{
			var creatures = MonoSingleton<CombatManager>.Instance.Characters;
			int inCombatCharacterCount = 0;
			// Squared so the check can use SqrMagnitude; e.g. range 10 gives 100.
			float maxRange = m_range.Value * m_range.Value;

			foreach (var creature in creatures)
			{
				// The agent itself is never counted.
				if (creature.transform == transform) continue;

				if (creature.ThreatManager.Threatened)
				{
					if (!m_positionCheck || Vector3.SqrMagnitude(transform.position - creature.transform.position) <= maxRange)
					{
						inCombatCharacterCount++;
					}
				}
			}

			if (inCombatCharacterCount < m_count) return TaskStatus.Failure;
			else return TaskStatus.Success;
		}
	}
}
