/*
 * On Awake, gives the required damageable m_health as both its maximum and its current health,
 * setting the maximum first.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    [RequireComponent(typeof(BaseDamageable))]
    public class DebugStructure : MonoBehaviour
    {
        [SerializeField] private float m_health = 100f;

        private BaseDamageable m_damageable;
        
        private void Awake()
        {
            m_damageable = GetComponent<BaseDamageable>();
            m_damageable.HealthLogic.MaxValue = m_health;
            m_damageable.Health = m_health;
        }
    }
}
