/*
 * Stores the point on the target collider's bounding box nearest this agent. It fails when there
 * is no target or the target has no Collider.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class GetClosestPointOnBounds : Action
	{
		[SerializeField] private BehaviorDesigner.Runtime.SharedTransform m_target;
		[SerializeField] private BehaviorDesigner.Runtime.SharedVector3 m_targetPosition;

		public override TaskStatus OnUpdate()
		{
			if (m_target.Value == null)
			{
				return TaskStatus.Failure;
			}

			var collider = m_target.Value.GetComponent<Collider>();
			if (collider == null)
			{
				return TaskStatus.Failure;
			}

			// If this agent is inside the bounds, Unity returns the agent's own position
			// unchanged.
			m_targetPosition.Value = collider.ClosestPointOnBounds(transform.position);

			return TaskStatus.Success;
		}
	}
}
