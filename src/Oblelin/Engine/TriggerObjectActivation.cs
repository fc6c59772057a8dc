/*
 * When a collider tagged Player enters, sets every target active or inactive according to
 * m_activate. It then deactivates this GameObject, so it fires once until it is re-enabled.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    [RequireComponent(typeof(Collider))]
    public class TriggerObjectActivation : MonoBehaviour
    {
        [SerializeField] private bool m_activate = true;
        [SerializeField] private GameObject[] m_targets;

        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }
            foreach (var target in m_targets)
            {
                target.SetActive(m_activate);
            }
            gameObject.SetActive(false);
        }
    }
}
