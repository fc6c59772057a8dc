/*
 * Conditional that succeeds when the default game object lies within m_maxDistance of a goal
 * point, taken from a target transform, a fixed position or an attack slot according to m_mode.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI {

	public class IsCloseEnough : Conditional
	{
		public enum Mode { Transform, Position, AttackSlot}

		[SerializeField]
		private Mode m_mode;

		[SerializeField]
		private SharedGameObject m_defaultGameObject = null;
		[SerializeField]
		private SharedTransform m_target = null;
		[SerializeField]
		private SharedVector3 m_position;
		[SerializeField]
		private SharedFloat m_maxDistance;
		[SerializeField]
		private SharedAttackSlot m_attackSlot;

		private Transform m_transform = null;

		public override void OnStart()
		{
			// Resolves the object to measure from on each start.
			var defaultGameObject = GetDefaultGameObject(m_defaultGameObject.Value);
			m_transform = defaultGameObject.transform;
		}

		public override TaskStatus OnUpdate()
		{
			if (m_transform == null)
			{
				return TaskStatus.Failure;
			}

			Vector3 gotoPos = Vector3.zero;
			switch (m_mode)
			{
				case Mode.Transform:

					if (m_target.Value == null)
					{
						return TaskStatus.Failure;
					}
					gotoPos = m_target.Value.position;

					break;

				case Mode.Position:
					gotoPos = m_position.Value;
					break;

				case Mode.AttackSlot:
					// A missing target or slot fails instead of measuring against the origin.
					if (m_attackSlot.Value == null)
					{
						return TaskStatus.Failure;
					}
					
					gotoPos = m_attackSlot.Value.Position;
					break;
			}

			// Compares squared values; e.g. a max distance of 2 accepts a squared gap up to 4, so
			// a point exactly 2 units away succeeds.
			if (Vector3.SqrMagnitude(gotoPos - m_transform.position) > m_maxDistance.Value * m_maxDistance.Value)
			{
				return TaskStatus.Failure;
			}
			return TaskStatus.Success;
		}
	}
}
