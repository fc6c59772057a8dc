/*
 * Asks AIPathHelper about a path from the agent to the shared destination, stores the resulting
 * path in m_pathResult, and succeeds only if that result sets AttackBuilding.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.AI.Pathfinding;
using UnityEngine;

namespace Oblelin.Game.AI {

	[TaskCategory("Target Selection")]
	public class IsBlockedByBuilding : Conditional
	{

		[SerializeField]
		private SharedPathResult m_pathResult;

		[SerializeField]
		private SharedVector3 m_destination;

		private AIPathHelper m_aiPathHelper;

		public override void OnAwake()
		{
			m_aiPathHelper = GetComponent<AIPathHelper>();
		}

		public override TaskStatus OnUpdate()
		{
			var destination = m_destination.Value;

			// When CheckDestination returns false, m_pathResult keeps its old value and the task
			// fails.
			if (m_aiPathHelper.CheckDestination(transform.position, destination))
			{
				var result = m_aiPathHelper.Path;
				m_pathResult.Value = result;

				if (result.AttackBuilding)
					return TaskStatus.Success;

				return TaskStatus.Failure;
			}

			return TaskStatus.Failure;
		}
	}
}
