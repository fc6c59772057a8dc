/*
 * Supplies the shared attack slot's position as the GoTo goal, failing when no slot is set.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[TaskCategory("Movement")]
	public class GoToAttackSlot : GoTo
	{
		[SerializeField] private SharedAttackSlot m_target;

		protected override bool GetPosition(out Vector3 position)
		{
			if (m_target.Value == null)
			{
				position = Vector3.zero;
				return false;
			}

			position = m_target.Value.Position;
			return true;
		}
	}
}
