/*
 * A condition that returns the agent's held attack slot to the target's slot grid and clears the
 * shared slot. The grid is looked up in OnStart, so a target that changes after the task starts is
 * not seen until it starts again.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class FreeAttackSlot : Conditional
    {
        [SerializeField] private SharedTransform m_target;
        [SerializeField] private SharedAttackSlot m_attackSlot;

        private GridAttackSlot m_grid = null;
        
        public override void OnStart()
        {
            if (m_target.Value != null)
            {
                m_grid = m_target.Value.GetComponent<GridAttackSlot>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Without a grid the task fails, even if a slot is held.
            if (m_grid == null)
            {
                return TaskStatus.Failure;
            }

            // With no slot held the task still succeeds, so it can be run whether or not a slot
            // exists.
            if (m_attackSlot.Value != null)
            {
                m_grid.FreeSlot(m_attackSlot.Value);
                m_attackSlot.Value = null;
            }
            
            return TaskStatus.Success;
        }
    }
}
