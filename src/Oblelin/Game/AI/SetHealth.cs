/*
 * Sets the health of the damageable on this object, either back to its health logic's maximum or
 * to a fixed value, and succeeds at once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class SetHealth : Action
    {
        [SerializeField] private bool m_reset = default;
        [SerializeField] private float m_value = default;

        private BaseDamageable m_damageable = default;

        public override void OnAwake()
        {
            m_damageable = GetComponent<BaseDamageable>();
        }

        public override TaskStatus OnUpdate()
        {
            // With m_reset set, m_value is ignored.
            if( m_reset )
            {
                m_damageable.Health = m_damageable.HealthLogic.MaxValue;
            }
            else
            {
                m_damageable.Health = m_value;
            }
            return TaskStatus.Success;
        }
    }
}
