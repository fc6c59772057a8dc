/*
 * Base types for mission spawners. The non-generic BaseSpawner lets any spawner be activated
 * through one reference, and the generic layer owns the spawn-point containers of type T.
 * CollectSpawnPoints merges every container's points into a random sequence that derived spawners
 * draw from. Each time Unity serializes the object, OnBeforeSerialize recounts the points and
 * clamps the min and max spawn counts to that total. The private helpers find containers and show
 * or hide their gizmos.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Missions;
using Oblelin.DungeonGenerator;
using UnityEngine;

namespace Game.Combat.Missions
{
    public abstract class BaseSpawner : MonoBehaviour
    {
        public abstract void Activate();
    }

    public abstract class BaseSpawner<T> : BaseSpawner, ISerializationCallbackReceiver where T : MonoBehaviour, ISpawnPointsContainer
    {
        /// <summary>
        /// Inclusive bounds for how many objects one activation draws; OnBeforeSerialize clamps
        /// them.
        /// </summary>
        [SerializeField] protected int m_minSpawned = 1;
        [SerializeField] protected int m_maxSpawned = 1;
        /// <summary>
        /// Total point count across all containers, recomputed on every serialization rather than
        /// entered by hand.
        /// </summary>
        [SerializeField] protected int m_spawnPointsCount;
        [SerializeField] protected T[] m_spawnPointsContainers = System.Array.Empty<T>();

        private bool IsEmpty => m_spawnPointsCount == 0;

        /// <summary>
        /// Inclusive random count: min 1 and max 3 yield 1, 2 or 3, because int Random.Range
        /// excludes its upper bound.
        /// </summary>
        protected int GetSpawnCount()
        {
            return UnityEngine.Random.Range(m_minSpawned, m_maxSpawned + 1);
        }
        
        private void ShowAffectedSpawnPoints()
        {
            foreach (var containers in m_spawnPointsContainers)
            {
                containers.CreateGizmos();
            }
        }

        private void HideAffectedSpawnPoints()
        {
            foreach (var containers in m_spawnPointsContainers)
            {
                containers.ClearGizmos();
            }
        }

        private bool IsSpawnPointsVisible()
        {
            // True if any one container shows gizmos.
            return m_spawnPointsContainers.Any(c => { return c.GizmosVisible; });
        }

        private void GetAllContainers()
        {
            // Replaces the array with every loaded T in the scene.
            m_spawnPointsContainers = FindObjectsOfType<T>();
        }

        /// <summary>
        /// Keeps only containers closer than range to this spawner, comparing squared distances.
        /// With range 10, a container 9.9 away (98.01 squared) is kept and one exactly 10 away is
        /// not.
        /// </summary>
        private void GetContainersInRange(float range)
        {
            var allPoints = FindObjectsOfType<T>();
            var pointsInRange = new List<T>();

            foreach (var point in allPoints)
            {
                if (Vector3.SqrMagnitude(point.transform.position - transform.position) < range * range)
                    pointsInRange.Add(point);
            }

            m_spawnPointsContainers = pointsInRange.ToArray();
        }

        /// <summary>
        /// Null entries, such as destroyed containers, are skipped; each remaining container
        /// appends its own points to the shared list.
        /// </summary>
        protected RandomSequence<Vector3> CollectSpawnPoints()
        {
            var spawnPoints = new List<Vector3>();
            foreach (var container in m_spawnPointsContainers)
            {
                if (container == null)
                    continue;
                container.CollectSpawnPoints(spawnPoints);
            }
            return new RandomSequence<Vector3>(spawnPoints);
        }

        /// <summary>
        /// Containers whose gizmos were last set, so that containers later removed from
        /// m_spawnPointsContainers still get cleared.
        /// </summary>
        private readonly List<T> m_visibleContainers = new List<T>();

        /// <summary>
        /// Visibility is read before anything is cleared. Gizmos on the old set are then cleared,
        /// and every current container is shown or hidden to match: if any one was visible, all
        /// become visible.
        /// </summary>
        private void OnShowSpawnPointsChanged()
        {
            bool isVisible = IsSpawnPointsVisible();
            
            foreach (var point in m_visibleContainers)
                point.ClearGizmos();
            
            m_visibleContainers.Clear();
            
            foreach (var point in m_spawnPointsContainers)
            {
                m_visibleContainers.Add(point);
                if (isVisible)
                    point.CreateGizmos();
                else
                    point.ClearGizmos();
            }
        }

        public void OnBeforeSerialize()
        {
            // The sum is reset first. With a null array the count stays 0 and the clamps below are
            // skipped.
            m_spawnPointsCount = 0;

            if (m_spawnPointsContainers == null)
                return;

            foreach (var container in m_spawnPointsContainers)
            {
                if (container == null)
                    continue;

                m_spawnPointsCount += container.SpawnPointsCount;
            }

            // Example: containers with 3 and 2 points give 5, so max 8 becomes 5 and then min 6
            // becomes 5, keeping 0 ≤ min ≤ max ≤ point count.
            m_maxSpawned = Mathf.Clamp(m_maxSpawned, 0, m_spawnPointsCount);
            m_minSpawned = Mathf.Clamp(m_minSpawned, 0, m_maxSpawned);
        }

        public void OnAfterDeserialize()
        {
        }
    }
}
