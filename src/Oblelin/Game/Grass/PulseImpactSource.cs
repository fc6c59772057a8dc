/*
 * Makes a grass impact appear and disappear in a repeating cycle, or once, at the object's
 * position. OnEnable starts a coroutine that registers the impact, waits m_activeTime, unregisters
 * it, then waits m_restTime before repeating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Grass
{
    [ExecuteInEditMode]
    public class PulseImpactSource : ImpactSource
    {
        [SerializeField] private float m_radius = 1f;
        [SerializeField] private float m_activeTime = 1f;
        [SerializeField] private float m_restTime = 1f;
        [SerializeField, Range(0f, 1f)] private float m_burn;
        [SerializeField] private bool m_pulseOnce;

        private Coroutine m_coroutine;

        protected override Vector4 EncodeImpact()
        {
            Vector3 pos = transform.position;
            // Packs world x and z, radius and burn into one vector.
            return new Vector4(pos.x, pos.z, m_radius, m_burn);
        }

        private void OnEnable()
        {
            Pulse();
        }

        /// <summary>
        /// Deactivation or destruction stops the pulse's coroutine, so an impact still in its
        /// active window is removed here; OnEnable pulses again.
        /// </summary>
        private void OnDisable()
        {
            RemoveImpact();
        }

        private void Pulse()
        {
            // Stopping an earlier coroutine keeps pulses from stacking when the source is
            // re-enabled.
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
                m_coroutine = null;
            }

            m_coroutine = StartCoroutine(StartPulse());
        }

        private IEnumerator StartPulse()
        {
            while (enabled)
            {
                AddImpact();
                yield return new WaitForSeconds(m_activeTime);
                RemoveImpact();

                // With m_pulseOnce the coroutine ends after one active window and the impact stays
                // removed.
                if (m_pulseOnce)
                {
                    yield break;
                }

                yield return new WaitForSeconds(m_restTime);
            }
        }
    }
}
