/*
 * Conditional that succeeds when the target lies within half of m_fov degrees of the agent's
 * forward direction.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI {

	public class IsInFov : Conditional
	{
		[SerializeField]
		private SharedFloat m_fov = 180;
		[SerializeField]
		private SharedTransform m_target;
		
		public override TaskStatus OnUpdate()
		{
			if (m_target.Value == null)
			{
				return TaskStatus.Failure;
			}

			var targetDir = (m_target.Value.position - transform.position).XZ().normalized;
			// E.g. the default fov of 180 accepts a target up to 90 degrees off forward.
			if (Vector3.Angle(transform.forward, targetDir) <= m_fov.Value / 2f)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}
	}
}
