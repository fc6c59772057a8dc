/*
 * Supplies the shared attraction point's world position as the GoTo goal, failing when none is
 * set.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class GoToAttractionPoint : GoTo
	{
		[SerializeField] private SharedAttractionPoint m_attractionPoint;


		protected override bool GetPosition(out Vector3 position)
		{
			if (m_attractionPoint.Value == null)
			{
				position = Vector3.zero;
				return false;
			}

			position = m_attractionPoint.Value.transform.position;
			return true;
		}
	}
}
