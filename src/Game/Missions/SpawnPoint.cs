/*
 * Serializable spawn position stored in its container's local space. Subclasses choose the gizmo
 * color. CreateGizmo builds one editor object that draws the point and moves with it, and
 * DestroyGizmo removes that object without firing its destroy callback.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Game.Missions
{
    [Serializable]
    public abstract class SpawnPoint
    {
        [SerializeField]
        private Vector3 m_position = default;
        public Vector3 Position
        {
            get => m_position;
            set => m_position = value;
        }

        /// <summary>
        /// Private and without SerializeField, so Unity does not serialize it and it holds at most
        /// the last created gizmo.
        /// </summary>
        private GameObject m_gizmo = null;

        protected abstract Color GizmoColor { get; }

        /// <summary>
        /// Any earlier gizmo is destroyed first. Setting localPosition before SetParent with
        /// worldPositionStays false leaves Position as the local position under the container.
        /// </summary>
        public SpawnPointGizmo CreateGizmo (Transform container)
        {
            DestroyGizmo();

            // DontSave keeps the helper object out of saved scenes.
            m_gizmo = new GameObject("SpawnPoint")
            {
                hideFlags = HideFlags.DontSave
            };

            SpawnPointGizmo spawnPointGizmo = m_gizmo.AddComponent<SpawnPointGizmo>();
            spawnPointGizmo.Color = GizmoColor;
            spawnPointGizmo.Target = this;
            m_gizmo.transform.localPosition = Position;
            m_gizmo.transform.SetParent(container, false);

            return spawnPointGizmo;
        }

        public void DestroyGizmo()
        {
            if (m_gizmo != null) {
                // Callbacks are cleared before DestroyImmediate, so OnDestroy does not report the
                // point and remove it from its container.
                m_gizmo.GetComponent<SpawnPointGizmo>().ClearCallbacks();
                Object.DestroyImmediate(m_gizmo);
            }
        }
    }
}
