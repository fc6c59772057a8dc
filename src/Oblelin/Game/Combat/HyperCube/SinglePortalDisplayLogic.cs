/*
 * Shows a portal by toggling two effect objects. Spawning turns the activation effect on.
 * Despawning swaps it for the deactivation effect, and clearing hides that too.
 * DisplayPortalStaggered runs this sequence with waits of delay, duration and deactivateDuration,
 * and plays the spawn and vanish sounds on this object at the two transitions. OnEnable hides both
 * effects, so a reused portal starts blank.
 */
using System.Collections;
using AK.Wwise;
using UnityEngine;
using Event = AK.Wwise.Event;

namespace Oblelin.Game.Combat.HyperCube
{
    public class SinglePortalDisplayLogic : MonoBehaviour
    {
        [SerializeField] private GameObject m_activationVFX;
        [SerializeField] private GameObject m_deactivationVFX;

        private void OnEnable()
        {
            m_activationVFX.SetActive(false);
            m_deactivationVFX.SetActive(false);
        }

        public void SpawnPortal()
        {
            m_activationVFX.SetActive(true);
        }

        public void DespawnPortal()
        {
            m_activationVFX.SetActive(false);
            m_deactivationVFX.SetActive(true);
        }

        public void ClearPortalDespawn()
        {
            m_deactivationVFX.SetActive(false);
        }

        /// <summary>
        /// Example: a delay of 0.5, duration of 2 and deactivateDuration of 1 show the portal from
        /// 0.5 s to 2.5 s and clear the vanish effect at 3.5 s.
        /// </summary>
        public IEnumerator DisplayPortalStaggered(float delay, float duration, 
            float deactivateDuration, Event portalSpawnSfx, Event portalVanishSfx)
        {
            yield return new WaitForSeconds(delay);
            SpawnPortal();
            // Stopping before posting restarts the sound on this object instead of layering a
            // second instance.
            portalSpawnSfx.Stop(gameObject);
            portalSpawnSfx.Post(gameObject);
            
            yield return new WaitForSeconds(duration);
            DespawnPortal();
            portalVanishSfx.Stop(gameObject);
            portalVanishSfx.Post(gameObject);
            
            yield return new WaitForSeconds(deactivateDuration);
            ClearPortalDespawn();
        }
    }
}
