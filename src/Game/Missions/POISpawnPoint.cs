/*
 * Point-of-interest spawn point whose only addition is a blue gizmo.
 */
using UnityEngine;

namespace Game.Missions
{
    [System.Serializable]
    public class POISpawnPoint : SpawnPoint
    {
        protected override Color GizmoColor => Color.blue;
    }
}
