/*
 * Conditional that succeeds until m_duration seconds of summed frame time have passed, then fails.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI {

	public class Timer : Conditional
	{

		[SerializeField]
		private SharedFloat m_duration;

		private float m_time;

		public override TaskStatus OnUpdate()
		{
			m_time += Time.deltaTime;

			if (m_time < m_duration.Value)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}

		public override void OnEnd()
		{
			// Reset on end so each new run counts from zero.
			m_time = 0f;
		}
	}
}
