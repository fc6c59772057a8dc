/*
 * Drives anomaly attacks through two static events fired on independent random timers: a shoot
 * event every 1.5 to 2.5 seconds by default and an overdrive event every 5 to 10. Both coroutines
 * start in Start and stop looping once OnDestroy clears the running flag. Because the events are
 * static, every subscriber hears every controller.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class AnomalyController : MonoBehaviour
    {
        public static event Action<StarAnomalyLogic.ProjectileDirection> AnomalyShootEvent; 
        public static event Action AnomalyOverdriveEvent; 
        
        [SerializeField] private float m_shootMinTime = 1.5f;
        [SerializeField] private float m_shootMaxTime = 2.5f;
        [SerializeField] private float m_overdriveMinTime = 5f;
        [SerializeField] private float m_overdriveMaxTime = 10f;

        private bool m_running;
        /// <summary>
        /// Starts at the enum's default value and flips between Diagonal and Straight after each
        /// shot.
        /// </summary>
        private StarAnomalyLogic.ProjectileDirection m_projectileDirection;
        
        private void Start()
        {
            m_running = true;
            StartCoroutine(Shoot());
            StartCoroutine(Overdrive());
        }

        private void OnDestroy()
        {
            m_running = false;
        }

        private IEnumerator Shoot()
        {
            while (m_running)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(m_shootMinTime, m_shootMaxTime));
                AnomalyShootEvent?.Invoke(m_projectileDirection);
                m_projectileDirection =
                    m_projectileDirection == StarAnomalyLogic.ProjectileDirection.Diagonal ? 
                        StarAnomalyLogic.ProjectileDirection.Straight : StarAnomalyLogic.ProjectileDirection.Diagonal;
            }
        }
        
        private IEnumerator Overdrive()
        {
            while (m_running)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(m_overdriveMinTime, m_overdriveMaxTime));
                AnomalyOverdriveEvent?.Invoke();
            }
        }
    }
}
