/*
 * Zone loading parameter carrying a spawn index and an HQ flag, both fixed at construction.
 */
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
	public class PlayerSpawnParameter : IZoneLoadingParameter
	{
		public int SpawnIndex { get; }
		public bool SpawnAtHQ { get; }

		public PlayerSpawnParameter(int spawnIndex, bool spawnAtHQ)
		{
			SpawnIndex = spawnIndex;
			SpawnAtHQ = spawnAtHQ;
		}
	}
}
