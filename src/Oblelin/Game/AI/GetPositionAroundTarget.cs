/*
 * Picks a random navmesh point in a ring around the target, choosing a direction from the
 * normalized unit circle and a distance uniformly between m_minRadius and m_radius. It fails if
 * the target is missing or no navmesh lies nearby.
 */
using Oblelin.Engine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
	public class GetPositionAroundTarget : Action
	{
		[SerializeField] private SharedTransform m_target;
		[SerializeField] private SharedVector3 m_destination;
		[SerializeField] private float m_radius;
		[SerializeField] private float m_minRadius;

		private const float SAMPLE_RADIUS = 2.0f;

		public override TaskStatus OnUpdate()
		{
			if (!m_target.Value)
			{
				return TaskStatus.Failure;
			}

			Vector2 targetPosXZ = new Vector2(m_target.Value.position.x, m_target.Value.position.z);

			// For example, a target at x 10, z 5 with direction (1,0) and distance 3 gives the
			// candidate x 13, z 5. A zero sample normalizes to zero, which places the candidate on
			// the target.
			Vector2 dir = Random.insideUnitCircle.normalized;
			float   dist = Random.Range(m_minRadius, m_radius);
			var pos = targetPosXZ + dir * dist;

			// Samples at the target's height within SAMPLE_RADIUS on any area and writes the
			// snapped navmesh position on success.
			if (NavMesh.SamplePosition(new Vector3(pos.x, m_target.Value.transform.position.y, pos.y), out var hit, SAMPLE_RADIUS, NavMesh.AllAreas))
			{
				m_destination.Value = hit.position;
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
