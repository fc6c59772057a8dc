/*
 * Rebuilds a NavMeshSurface in a coroutine and merges repeated requests. UpdateSurface starts the
 * coroutine, or, if one is running, sets m_rebuild so the loop makes one more pass. Subclasses
 * hook into the start and end of a run and into each pass's completion. A static counter shared by
 * all handlers reports whether any rebuild is in progress. OnDisable and OnDestroy release that
 * counter themselves, because stopping the coroutine skips its own cleanup.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.Extansions;
using System;
using System.Collections;
using UnityEngine;
using Unity.AI.Navigation;

namespace Game.AI.Scripts.NMesh
{
    [RequireComponent(typeof(NavMeshSurface))]
    [ExecuteInEditMode]
    public class NavMeshHandler : MonoBehaviour
    {
        /// <summary>
        /// Incremented when a run starts and decremented exactly once per run, by the coroutine,
        /// OnDisable or OnDestroy.
        /// </summary>
        private static int m_buildingCount = 0;
        [SerializeField]
        private float m_buildTime;

        private bool m_isBuilding;
        private bool m_rebuild;
        [SerializeField]
        private NavMeshSurface m_surface;
        protected NavMeshSurface Surface => m_surface;

        public static bool IsBuilding => m_buildingCount > 0;

        protected void UpdateSurface()
        {
            if (m_isBuilding)
            {
                m_rebuild = true;
            }
            else
            {
                StartCoroutine(AsyncUpdateSurface());
            }
        }

        /// <summary>
        /// Sizes the surface volume to enclose every collider on the object and its active
        /// children.
        /// </summary>
        private void UpdateVolume(GameObject gameObject)
        {
            Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
            Bounds bounds = new Bounds();

            foreach (Collider col in colliders)
            {
                bounds.Encapsulate(col.bounds);
            }

            m_surface.size = bounds.size;
            m_surface.center = bounds.center;
        }

        private IEnumerator AsyncUpdateSurface()
        {
            m_buildingCount++;

            UpdateSurfaceBegan();
            m_isBuilding = true;
            // Set so the loop runs at least once.
            m_rebuild = true;

            while (m_rebuild)
            {
                float realtimeSinceStartup = Time.realtimeSinceStartup;

                // Waiting one frame lets several requests in the same frame merge into one pass.
                yield return null;

                // Cleared before the update, so a request that arrives during it sets the flag
                // again and causes another pass.
                m_rebuild = false;

                // OnBuildNavMeshComplete is the completion callback. On failure it only logs, and
                // the loop goes on either way.
                yield return CoroutineUtils.RunCoroutineIterator(m_surface.UpdateNavMeshAsync(), OnBuildNavMeshComplete);

                // Measured from before the frame wait, so the recorded time includes that frame.
                m_buildTime = Time.realtimeSinceStartup - realtimeSinceStartup;
            }

            m_isBuilding = false;
            UpdateSurfaceEnded();
            m_buildingCount--;
        }

        protected virtual void UpdateSurfaceBegan()
        {

        }

        protected virtual void UpdateSurfaceEnded()
        {

        }

        protected virtual void OnBuildNavMeshComplete(Exception e)
        {
            if (e == null)
            {
                EventBus.Dispatch(NavMeshEvents.UPDATED);
            }
            else
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Runs again a rebuild that a disable cut short.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (m_rebuild)
            {
                UpdateSurface();
            }
        }

        /// <summary>
        /// Deactivation stops coroutines, which skips their own cleanup, so a running rebuild is
        /// stopped and cleaned up here and kept pending for OnEnable.
        /// </summary>
        protected virtual void OnDisable()
        {
            if (m_isBuilding)
            {
                StopAllCoroutines();
                m_buildingCount--;
                m_isBuilding = false;
                m_rebuild = true;
            }
        }

        /// <summary>
        /// After a disable, m_isBuilding is already false, so the counter is not decremented a
        /// second time. Clearing m_rebuild drops any pending request.
        /// </summary>
        private void OnDestroy()
        {
            StopAllCoroutines();

            if (m_isBuilding)
            {
                m_buildingCount--;
                m_isBuilding = false;
                m_rebuild = false;
            }
        }
    }
}
