/*
 * Editor helper that also runs in edit mode. Each Update converts the gizmo's world position into
 * its parent's local space and writes it into the target spawn point, so dragging the gizmo moves
 * the point. It draws a sphere in its color and, when destroyed, passes the target to any
 * subscribed listeners.
 */
using System;
using UnityEngine;

namespace Game.Missions
{
    [ExecuteInEditMode]
    public class SpawnPointGizmo : MonoBehaviour
    {
        private Color m_color = Color.red;
        private SpawnPoint m_target = null;

        /// <summary>
        /// Static, so one size is shared by all gizmos.
        /// </summary>
        public static float GizmoSize { get; set; } = .2f;

        public Color Color
        {
            get => m_color;
            set => m_color = value;
        }

        public SpawnPoint Target
        {
            get => m_target;
            set => m_target = value;
        }

        public event Action<SpawnPoint> OnDestroyCallback = null;

        private void Update()
        {
            Transform container = transform.parent;
            // Needs both a target and a parent. InverseTransformPoint yields the same local space
            // that CreateGizmo used to place it.
            m_target.Position = container.InverseTransformPoint(transform.position);
        }

        public void ClearCallbacks()
        {
            OnDestroyCallback = null;
        }

        private void OnDestroy()
        {
            // Not raised when ClearCallbacks ran first, as DestroyGizmo does.
            OnDestroyCallback?.Invoke(m_target);
        }
        
        private void OnDrawGizmos ()
        {
            Gizmos.color = m_color;
            Gizmos.DrawSphere (transform.position, GizmoSize);
        }
    }
}
