/*
 * Decorator that runs its child while a target exists and, when it ends, returns the held attack
 * slot to the target's AttackSlotController and clears the shared slot.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI {

	public class FreeAttackSlotOnEnd : Decorator
	{

		[SerializeField]
		private SharedTransform m_target;

		[SerializeField]
		private SharedAttackSlot m_attackSlot;

		private TaskStatus m_executionStatus;

		public override bool CanExecute()
		{
			// Stops the child once the target is gone or the child has reported Failure.
			return m_target.Value != null && m_executionStatus != TaskStatus.Failure;
		}

		public override void OnChildExecuted(TaskStatus childStatus)
		{
			m_executionStatus = childStatus;
		}

		public override void OnEnd()
		{
			base.OnEnd();
			if (m_target.Value != null && m_attackSlot.Value != null)
			{
				var attackSlotController = m_target.Value.GetComponent<AttackSlotController>();
				attackSlotController?.FreeSlot(m_attackSlot.Value);
			}
			// Cleared even when no controller was found, so the next run starts without a slot.
			m_attackSlot.Value = null;
			// Back to Inactive so a Failure from this run does not block CanExecute next time.
			m_executionStatus = TaskStatus.Inactive;
		}

		public override void OnReset()
		{
			base.OnReset();
			m_executionStatus = TaskStatus.Inactive;
		}
	}
}
