/*
 * Conditional that succeeds only while the shared attraction point variable holds a non-null
 * value.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI {

	public class HasAttractionPoint : Conditional
	{
		[SerializeField]
		private SharedAttractionPoint m_attractionPoint;

		public override TaskStatus OnUpdate()
		{
			if (m_attractionPoint.Value != null)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}
	}
}
