/*
 * Counts a shared cooldown down by the frame time and always returns Success, so it can run every
 * tick without ending a sequence.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class UpdateCooldown : Action
    {
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_cooldown;

        public override TaskStatus OnUpdate()
        {
            float cd = m_cooldown.Value;

            // Zero or negative values are left as they are; a positive value stops at 0. Example:
            // 0.01 with deltaTime 0.016 becomes 0.
            if (cd > 0)
            {
                cd = Mathf.Max(0, cd - Time.deltaTime);
                m_cooldown.Value = cd;
            }
             
            return TaskStatus.Success;
        }
    }
}
