/*
 * Adds energy at m_pointPerSeconds per second while the creature is above ground and below
 * m_maxEnergy, and returns Success every tick.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class RegenerateShellEnergy : Action
    {
        [SerializeField]
        private BehaviorDesigner.Runtime.SharedFloat m_energy;
        [SerializeField]
        private BehaviorDesigner.Runtime.SharedFloat m_pointPerSeconds = 1f;
        [SerializeField]
        private BehaviorDesigner.Runtime.SharedBool m_underGround;
        [SerializeField]
        private BehaviorDesigner.Runtime.SharedFloat m_maxEnergy;

        public override TaskStatus OnUpdate()
        {
            if (!m_underGround.Value && m_energy.Value < m_maxEnergy.Value)
            {
                // With 1 point per second at 0.02 s, energy rises by 0.02; at 9.99 against a
                // maximum of 10, the clamp stops it at 10.
                m_energy.Value = Mathf.Clamp(
                    m_energy.Value + m_pointPerSeconds.Value * Time.deltaTime,
                    0f, m_maxEnergy.Value);
            }
            return TaskStatus.Success;
        }
    }
}
