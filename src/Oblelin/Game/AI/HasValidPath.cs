/*
 * Conditional that fails only when the agent's NavMesh path has finished computing and is invalid
 * or partial.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI {

	public class HasValidPath : Conditional
	{
		[SerializeField]
		private SharedAIMovementLogic m_sharedMovementLogic;

		private AIMovementLogic m_movementLogic;

		/// <summary>
		/// Uses the shared movement logic if set, otherwise the AIMovementLogic on this object.
		/// </summary>
		public override void OnAwake()
		{
			if (m_sharedMovementLogic.Value == null)
			{
				m_movementLogic = GetComponent<AIMovementLogic>();
			}
			else
			{
				m_movementLogic = m_sharedMovementLogic.Value;
			}
		}

		public override TaskStatus OnUpdate()
		{
			var agent = m_movementLogic.Agent;
			// No path yet, or one still being computed, counts as valid and succeeds.
			if (agent.hasPath && !agent.pathPending)
			{
				if (agent.pathStatus == NavMeshPathStatus.PathInvalid ||
					agent.pathStatus == NavMeshPathStatus.PathPartial)
				{
					return TaskStatus.Failure;
				}
			}
			return TaskStatus.Success;
		}
	}
}
