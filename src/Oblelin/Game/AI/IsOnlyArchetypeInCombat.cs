/*
 * Conditional that passes CombatManager's IsOnlyArchertypeInCombat result for m_archetype straight
 * through as Success or Failure.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI {

	public class IsOnlyArchetypeInCombat : Conditional
	{
		[SerializeField]
		private AIArchetype m_archetype;

		public override TaskStatus OnUpdate()
		{
			if (!MonoSingleton<CombatManager>.Instance.IsOnlyArchertypeInCombat(m_archetype))
			{
				return TaskStatus.Failure;
			}
			return TaskStatus.Success;
		}
	}
}
