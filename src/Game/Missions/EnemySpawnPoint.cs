/*
 * Enemy spawn point with a serialized wander radius, readable and writable through its property,
 * and a red gizmo.
 */
using UnityEngine;

namespace Game.Missions
{
    [System.Serializable]
    public class EnemySpawnPoint : SpawnPoint
    {
        [SerializeField]
        private float m_wanderRadius = default;
        public float WanderRadius
        {
            get => m_wanderRadius;
            set => m_wanderRadius = value;
        }

        protected override Color GizmoColor => Color.red;
    }
}
