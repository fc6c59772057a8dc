/*
 * A single spike segment of a spike wave, made of a clipped ground effect and a damage collider.
 * Enabling the object turns the collider on. DoDisableSequence turns the collider off at once and
 * hides the whole segment after m_groundVFXVanishDelay, so the effect stays visible for that time
 * without dealing damage. ResizeWidth scales the particle count, effect width and collider
 * together.
 */
using System.Collections;
using Game.General.Scripts;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat.HyperCube
{
    public class SpikeWaveSegment : MonoBehaviour
    {
        [SerializeField] private VisualEffect m_spikeVFX;
        [SerializeField] private HyperCubePlatformVFXClippingLogic m_spikeVfxClip;

        private static readonly int VFX_COUNT_HASH = Shader.PropertyToID("Count");
        private static readonly int VFX_WIDTH_HASH = Shader.PropertyToID("Width");
        
        [SerializeField] private GameObject m_damageCollider;

        [SerializeField] private float m_defaultParticleCount;

        [SerializeField] private float m_groundVFXVanishDelay = 1.0f;

        public void Init(Transform[] boundingWalls)
        {
            m_spikeVfxClip.Setup(boundingWalls);
        }

        private void OnEnable()
        {
            m_damageCollider.SetActive(true);
        }

        public void ResizeWidth(float width)
        {
            // Particle count scales with width; for example, a default of 40 at width 1.5 gives
            // 60.
            m_spikeVFX.SetFloat(VFX_COUNT_HASH, width * m_defaultParticleCount);
            m_spikeVFX.SetFloat(VFX_WIDTH_HASH, width);
            // Only the collider's local Z scale follows the width.
            m_damageCollider.transform.localScale = new Vector3(1.0f, 1.0f, width);
        }

        public IEnumerator DoDisableSequence()
        {
            // Damage stops immediately, while the ground effect stays visible until the delay has
            // passed.
            m_damageCollider.SetActive(false);
            
            yield return new WaitForSeconds(m_groundVFXVanishDelay);

            gameObject.SetActive(false);
        }
    }
}
