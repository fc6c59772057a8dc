/*
 * Plays a Timeline-based printing sequence on a building preview, as an alternative to the DOTween
 * animator, raising SpawnBuilding partway through and Complete at the end. Completion waits for
 * both the director's stopped callback and an outside BuildingSpawned call. Update checks for them
 * each frame, posts the end sound, raises Complete once and removes this component. OnDestroy then
 * stops the director and destroys the preview object.
 */
using System;
using System.Collections;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.Playables;

namespace Oblelin.Game.Building
{
    public class ConstructionPrintBuildingLogic : MonoBehaviour
    {
        public event Action SpawnBuilding;
        public event Action Complete;

        [SerializeField]
        private PlayableDirector m_playableDirector;

        [SerializeField]
        private BuildingPreview m_buildingPreview;

        [SerializeField]
        private float m_speed = 1.0f;

        [SerializeField]
        private float m_spawnBuildingProgress = .95f;

        private bool m_timelineFinished;
        private bool m_buildingSpawned;
        private bool m_kill;

        public void Play()
        {
            m_buildingPreview.SetOriginalMaterials();
            m_playableDirector.RebuildGraph();
            // The graph is rebuilt first so the root playable exists to take the speed multiplier.
            m_playableDirector.playableGraph.GetRootPlayable(0).SetSpeed(m_speed);
            m_playableDirector.stopped += OnPlayableDirectorStopped;
            m_playableDirector.Play();
            // Spawn time is the timeline duration times the progress fraction, divided by speed: a
            // 10 s timeline at 0.95 and speed 2 spawns after 4.75 s.
            float delay = (float)(m_playableDirector.duration * m_spawnBuildingProgress / m_speed);
            StartCoroutine(InvokeSpawnBuilding(delay));

            SingletonScriptableObject<BasePlanningConfig>.Instance
                .BuildingPrintingSoundStart.Post(gameObject);
        }

        private IEnumerator InvokeSpawnBuilding(float delay)
        {
            yield return new WaitForSeconds(delay);

            // A Kill during the wait suppresses the spawn.
            if (m_kill)
            {
                yield break;
            }

            SpawnBuilding?.Invoke();
        }

        private void OnPlayableDirectorStopped(PlayableDirector director)
        {
            m_timelineFinished = true;
        }

        private void Update()
        {
            if (m_timelineFinished && m_buildingSpawned)
            {
                SingletonScriptableObject<BasePlanningConfig>.Instance
                    .BuildingPrintingSoundEnd.Post(gameObject);

                Complete?.Invoke();
                Complete = null;
                Destroy(this);
            }
        }

        private void OnDestroy()
        {
            if (m_playableDirector != null)
            {
                m_playableDirector.Stop();
            }

            if (m_buildingPreview)
            {
                Destroy(m_buildingPreview.gameObject);
            }
        }

        public void BuildingSpawned()
        {
            m_buildingSpawned = true;
        }

        public void Kill()
        {
            SingletonScriptableObject<BasePlanningConfig>.Instance
                .BuildingPrintingSoundCancel.Post(gameObject);
            m_kill = true;

            if (m_playableDirector != null)
            {
                m_playableDirector.Stop();
            }

            // Releasing the preview keeps OnDestroy from destroying its object.
            m_buildingPreview = null;
            Destroy(this);
        }
    }
}
