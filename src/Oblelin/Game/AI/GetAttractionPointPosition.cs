/*
 * Writes the shared attraction point's world position into a shared vector. It fails when no
 * attraction point is set, leaving the previous position unchanged.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class GetAttractionPointPosition : Action
	{
		[SerializeField] private SharedAttractionPoint             m_attractionPoint;
		[SerializeField] private BehaviorDesigner.Runtime.SharedVector3 m_position;

		public override TaskStatus OnUpdate()
		{
			if (m_attractionPoint.Value == null)
			{
				return TaskStatus.Failure;
			}

			m_position.Value = m_attractionPoint.Value.transform.position;

			return TaskStatus.Success;
		}
	}
}
