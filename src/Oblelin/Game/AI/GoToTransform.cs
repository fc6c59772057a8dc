/*
 * Supplies the shared target transform's current position as the GoTo goal, failing when the
 * target is null.
 */
using Oblelin.Engine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

namespace Oblelin.Game.AI
{
	[TaskCategory("Movement")]
	public class GoToTransform : GoTo
	{
		[SerializeField] private SharedTransform m_target;

		protected override bool GetPosition(out Vector3 position)
		{
			if (m_target.Value == null)
			{
				position = Vector3.zero;
				return false;
			}

			position = m_target.Value.position;
			return true;
		}
	}
}
