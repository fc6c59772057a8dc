/*
 * Adapts a Unity ParticleSystem to the VFXPlayer play and stop interface, including a delayed stop
 * run as a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Oblelin.Game.General
{
    public class ParticleSystemVFX : VFXPlayer
    {
        [SerializeField]
        private ParticleSystem m_particleSystem;

        private bool m_forceStop = false;

        public override void Play()
        {
            m_forceStop = false;
            m_particleSystem.Play();
        }

        public override void Stop()
        {
            m_forceStop = true;
            m_particleSystem.Stop();
        }

        public override void Stop(float delay)
        {
            m_forceStop = true;
            // Play does not cancel this coroutine, so playing again within the delay is still
            // followed by a stop; the coroutine also ends early if this object is deactivated.
            StartCoroutine(DelayStop(delay));
        }

        /// <summary>
        /// The particle system stops once the delay has passed.
        /// </summary>
        private IEnumerator DelayStop(float delay)
        {
            yield return new WaitForSeconds(delay);
            m_forceStop = true;
            m_particleSystem.Stop();
        }
    }
}
