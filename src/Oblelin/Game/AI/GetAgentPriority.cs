/*
 * Copies the movement logic's navmesh agent avoidancePriority into a shared int and always
 * succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class GetAgentPriority : Action
	{
		[SerializeField] private SharedAIMovementLogic             m_movementLogic;
		[SerializeField] private BehaviorDesigner.Runtime.SharedInt m_priority;

		public override void OnAwake()
		{
			// If the shared variable is empty, it is filled from this object's component, so later
			// tasks that share it see the same instance.
			if (m_movementLogic.Value == null)
			{
				m_movementLogic.Value = GetComponent<AIMovementLogic>();
			}
		}

		public override TaskStatus OnUpdate()
		{
			m_priority.Value = m_movementLogic.Value.Agent.avoidancePriority;

			return TaskStatus.Success;
		}
	}
}
