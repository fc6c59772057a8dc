/*
 * Arms the damage collider whenever the spike is enabled, then shuts down in two stages: damage
 * stops at once, and the object is disabled after a delay.
 */
using System.Collections;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class CircularSpikeLogic : MonoBehaviour
    {
        [SerializeField] private GameObject m_damageCollider;
        [SerializeField] private float m_groundVFXVanishDelay = 1f;

        private void OnEnable()
        {
            m_damageCollider.SetActive(true);
        }

        /// <summary>
        /// Must be run through StartCoroutine; calling the iterator directly does nothing.
        /// </summary>
        public IEnumerator DoDisableSequence()
        {
            m_damageCollider.SetActive(false);
            yield return new WaitForSeconds(m_groundVFXVanishDelay);
            gameObject.SetActive(false);
        }
    }
}
