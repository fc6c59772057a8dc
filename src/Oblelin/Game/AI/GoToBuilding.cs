/*
 * Converts the shared path result's destination to a world position via AIPathHelper and always
 * reports success.
 */
using Oblelin.Game.AI.Pathfinding;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class GoToBuilding : GoTo
	{
		[SerializeField] private SharedPathResult m_pathResult;

		protected override bool GetPosition(out Vector3 position)
		{
			position = AIPathHelper.PathToWorldPos(m_pathResult.Value.Destinatation);
			return true;
		}
	}
}
