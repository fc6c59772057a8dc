/*
 * MonoBehaviour holding a serialized list of spawn points of one type, in local space.
 * SpawnEntities creates an ECS entity per config and places it at a randomly ordered point,
 * converted to world space. Gizmo methods create or remove one editor gizmo per point. Each
 * gizmo's destroy callback is RemoveSpawnPoint, so deleting a gizmo object in the scene removes
 * its point, while ClearGizmos avoids that by clearing callbacks first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.DungeonGenerator;
using Oblelin.Engine.GeneralECS.Common;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Game.Missions
{
    public abstract class SpawnPointsContainer<T> : MonoBehaviour, ISpawnPointsContainer, IEnumerable<SpawnPoint> where T : SpawnPoint, new()
    {
        [SerializeField] private List<T> m_spawnPoints = new List<T>();

        /// <summary>
        /// Created only outside play mode by SpawnEntities and destroyed by ClearEntities.
        /// </summary>
        private GameObject m_spawnedEntities;

        public List<T> SpawnPoints
        {
            get { return m_spawnPoints; }
        }

        public int SpawnPointsCount
        {
            get { return m_spawnPoints.Count; }
        }
        
        public Type SpawnPointType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// An empty list logs a warning and returns. Each config takes the next point from a
        /// RandomSequence over the points, and the loop stops early, skipping the remaining
        /// configs, once the sequence reports no available elements.
        /// </summary>
        public void SpawnEntities(List<PrefabEntityConfig> entityConfigs)
        {
            if (entityConfigs.Count == 0) {
                Debug.LogWarning($"No enemies for room {name}");
                return;
            }

            RandomSequence<T> spawnSeq = new RandomSequence<T>(m_spawnPoints);

            if (!Application.isPlaying) {
                m_spawnedEntities = new GameObject($"Room_{name}_Entities")
                {
                    hideFlags = HideFlags.DontSave
                };
            }

            foreach (PrefabEntityConfig entityConfig in entityConfigs) {
                if (!spawnSeq.HasAvailableElements) {
                    return;
                }

                T spawnPoint = spawnSeq.GetNext();
                Entity entity = entityConfig.CreateEntity();
                EntityManager entityManager = ECS.EntityManager;
                // The point's local position is converted to world space through this container's
                // transform.
                entityManager.AddComponentData(entity, new Translation {Value = transform.TransformPoint(spawnPoint.Position)});
            }
        }

        public void ClearEntities()
        {
            if (m_spawnedEntities != null) {
                // Destroy is used in play mode, DestroyImmediate in edit mode, since deferred
                // destruction is not processed outside play mode.
                if (Application.isPlaying) {
                    Destroy(m_spawnedEntities);
                }
                else {
                    DestroyImmediate(m_spawnedEntities);
                }

                m_spawnedEntities = null;
            }
        }

        public void AddSpawnPoint(SpawnPoint p)
        {
            // The cast throws InvalidCastException if the point is not of this container's type.
            m_spawnPoints.Add((T)p);
        }

        public void RemoveSpawnPoint(SpawnPoint p)
        {
            // Removes the first match only and does nothing if the point is absent.
            m_spawnPoints.Remove((T)p);
        }

        private bool m_gizmosVisible = false;
        public bool GizmosVisible => m_gizmosVisible;

        /// <summary>
        /// The flag stops a second set of gizmos being created while one is visible.
        /// </summary>
        public void CreateGizmos()
        {
            if (m_gizmosVisible) {
                return;
            }

            m_gizmosVisible = true;

            foreach (T s in m_spawnPoints) {
                SpawnPointGizmo gizmo = s.CreateGizmo(transform);
                gizmo.OnDestroyCallback += RemoveSpawnPoint;
            }
        }

        public void ClearGizmos()
        {
            // The flag is reset even if no gizmos exist. DestroyGizmo clears callbacks before
            // destroying, so the list is not modified while this loop iterates it.
            m_gizmosVisible = false;

            foreach (T s in m_spawnPoints) {
                s.DestroyGizmo();
            }
        }

        /// <summary>
        /// Appends world positions to the list without clearing it first.
        /// </summary>
        public void CollectSpawnPoints (List<Vector3> result)
        {
            foreach (T s in SpawnPoints) {
                result.Add(transform.TransformPoint(s.Position));
            }
        }

        public IEnumerator<SpawnPoint> GetEnumerator()
        {
            // The typed list's enumerator is returned as an enumerator of the base SpawnPoint
            // through covariance.
            return m_spawnPoints.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
