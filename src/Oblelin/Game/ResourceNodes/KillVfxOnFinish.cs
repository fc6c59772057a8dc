/*
 * Destroys its own game object once a child visual effect has emitted particles and all of them
 * have died. Update steps a hand-driven coroutine once per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.ResourceNodes
{
    public class KillVfxOnFinish : MonoBehaviour
    {
        private VisualEffect m_visualEffect;
        private IEnumerator m_vfxPlayer;
        
        private void Awake()
        {
            m_visualEffect = GetComponentInChildren<VisualEffect>();
            m_vfxPlayer = PlayVfx();
        }

        private void Update()
        {
            m_vfxPlayer.MoveNext();
        }

        private IEnumerator PlayVfx()
        {
            // Waiting for particles to appear first stops a zero count on the opening frames from
            // destroying the object before the effect starts.
            while (m_visualEffect.aliveParticleCount == 0)
            {
                yield return null;
            }
            while (m_visualEffect.aliveParticleCount > 0)
            {
                yield return null;
            }
            Destroy(gameObject);
        }
    }
}
