/*
 * Sets the navmesh agent's avoidance priority from a shared int and succeeds immediately.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class SetAgentPriority : Action
    {
        [SerializeField] private SharedAIMovementLogic m_movementLogic = default;
        [SerializeField] private SharedInt m_priority = default;

        public override void OnAwake()
        {
            // Falls back to the AIMovementLogic on this object when the shared reference is unset,
            // and stores it in the shared variable.
            if( m_movementLogic.Value == null )
            {
                m_movementLogic.Value = GetComponent<AIMovementLogic>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Unity takes values from 0 to 99 and treats lower values as more important.
            m_movementLogic.Value.Agent.avoidancePriority = m_priority.Value;
            return TaskStatus.Success;
        }
    }
}
