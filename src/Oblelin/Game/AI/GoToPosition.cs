/*
 * Moves toward a fixed shared Vector3. When the destination is randomized, OnStart checks that a
 * complete path reaches the offset point; if not, it drops the offset.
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
	public class GoToPosition : GoTo
	{
		[SerializeField] private SharedVector3 m_target;

		public override void OnStart()
		{
			base.OnStart();

			// This check runs after base.OnStart has already aimed at the offset point, so a
			// cleared offset takes effect when OnUpdate re-aims.
			if (m_randomizeDestination)
			{
				NavMeshPath path = new NavMeshPath();
				if (!NavMesh.CalculatePath(transform.position, m_target.Value + RandomOffset, m_movementLogic.Agent.areaMask, path) ||
				    path.status != NavMeshPathStatus.PathComplete)
				{
					RandomOffset = Vector3.zero;
				}
			}
		}

		protected override bool GetPosition(out Vector3 position)
		{
			var targetPosition = m_target.Value;
			position = m_target.Value;
			return true;
		}
	}
}
