/*
 * Conditional that copies the wanted target into m_targetTransform and succeeds, or fails when no
 * wanted target is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI {

	[TaskCategory("Target Selection")]
	public class TargetSpecific : Conditional
	{
		[SerializeField]
		private SharedTransform m_wantedTarget;

		[SerializeField]
		private SharedTransform m_targetTransform;

		public override TaskStatus OnUpdate()
		{
			// Unity's bool conversion also treats a destroyed transform as missing.
			if (!m_wantedTarget.Value) return TaskStatus.Failure;

			m_targetTransform.Value = m_wantedTarget.Value.transform;
			return TaskStatus.Success;
		}
	}
}
