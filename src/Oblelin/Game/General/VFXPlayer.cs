/*
 * Defines the VFXPlayer play, stop and decal contract, and GraphVFX, which implements it with a
 * VisualEffect graph. GraphVFX.Play starts the graph only when initialEventID is 0. It then
 * launches a coroutine that waits for particles to appear and then to fall to m_minParticle. A
 * delayed Stop stops the graph and stops that coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.General
{
    public abstract class VFXPlayer : MonoBehaviour
    {
        /// <summary>
        /// Name of the exposed bool property that SetDecal writes on the graph.
        /// </summary>
        public const string DECAL_PARAM = "Decal bool";

        protected VFXPlayer m_prefab;

        public abstract void Play();
        public abstract void Stop();
        public abstract void Stop(float delay);
        public virtual void SetDecal(bool decal){ }
    }

    public class GraphVFX : VFXPlayer
    {
        [SerializeField]
        private VisualEffect m_visualEffect;

        [SerializeField]
        private int m_minParticle = 0;

        private Coroutine m_autoStopCoroutine;

        public override void Play()
        {
            if (m_visualEffect.initialEventID == 0)
            {
                m_visualEffect.Play();
            }
            // Each Play starts a new coroutine and overwrites the stored handle, so a later
            // delayed stop cancels only the latest one.
            m_autoStopCoroutine = StartCoroutine(StopOnFinish());
        }

        public override void Stop()
        {
            m_visualEffect.Stop();
        }

        public override void Stop(float delay)
        {
            StartCoroutine(DelayStop(delay));
        }

        private IEnumerator DelayStop(float delay)
        {
            yield return new WaitForSeconds(delay);
            m_visualEffect.Stop();
            StopCoroutine(m_autoStopCoroutine);
        }

        public override void SetDecal(bool decal)
        {
            m_visualEffect.SetBool(DECAL_PARAM ,decal);
        }

        private IEnumerator StopOnFinish()
        {
            // Waiting for the first particle keeps the count check below from passing before
            // anything has spawned.
            while (m_visualEffect.aliveParticleCount == 0)
            {
                yield return null;
            }
            
            // The coroutine ends once the alive count is at or below m_minParticle; it stops
            // nothing itself.
            while (m_visualEffect.aliveParticleCount > m_minParticle)
            {
                yield return null;
            }
        }
    }
}
