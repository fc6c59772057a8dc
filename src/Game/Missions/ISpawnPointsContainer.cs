using System.Collections.Generic;
using UnityEngine;

namespace Game.Missions
{
    /// <summary>
    /// A set of spawn points a spawner can draw from and show in the editor.
    /// </summary>
    public interface ISpawnPointsContainer
    {
        int SpawnPointsCount { get; }
        bool GizmosVisible { get; }

        void CollectSpawnPoints(List<Vector3> result);
        void CreateGizmos();
        void ClearGizmos();
    }
}
