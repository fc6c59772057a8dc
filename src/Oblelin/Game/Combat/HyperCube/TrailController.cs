/*
 * Pooled first stage of a two-stage trail. Init stamps the start time, and Update waits
 * m_firstStageDuration. If a follow-up HyperCubeRadialTrailLogic prefab is set, it then takes an
 * instance from that prefab's pool, places it at this trail's position and plays it. Finally it
 * raises ReleaseEvent with itself.
 */
using System;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class TrailController : MonoBehaviour, IReleasable<TrailController>
    {
        [SerializeField] private float m_firstStageDuration = 0.6f;
        [SerializeField] private HyperCubeRadialTrailLogic m_spawnAfterFirstStage;
        
        public event Action<TrailController> ReleaseEvent;

        /// <summary>
        /// Init must be called on each reuse, because Update measures elapsed time from this stamp.
        /// </summary>
        private float m_startTime;
        
        public void Init()
        {
            m_startTime = Time.time;
        }
        
        private void Update()
        {
            // Example: a duration of 0.6 started at time 10 hands over on the first frame after
            // 10.6.
            if (Time.time - m_startTime > m_firstStageDuration)
            {
                if (m_spawnAfterFirstStage != null)
                {
                    var nextStage = BehaviourPool<HyperCubeRadialTrailLogic, HyperCubeRadialTrailPool>
                        .Get(m_spawnAfterFirstStage).Pop();
                    nextStage.transform.position = transform.position;
                    nextStage.Init();
                    nextStage.gameObject.SetActive(true);
                    nextStage.Play();
                }
                Release();
            }
        }

        private void Release()
        {
            ReleaseEvent?.Invoke(this);
        }
    }
}
