/*
 * Behavior-tree action that holds a creature in place. It stops navmesh following and calls
 * SetTargetRotation every frame, and it never finishes by itself, so a parent task or an abort has
 * to end it.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    [TaskCategory("Creatures")]
    public class Idle : Action
    {
        [SerializeField] SharedAIMovementLogic m_sharedAIMovementLogic;
        [SerializeField] int m_priority = 5;
        [SerializeField] bool m_updateAgentPriority;

        AIMovementLogic m_movementLogic;
        int m_savePriority;

        public override void OnAwake()
        {
            m_movementLogic = m_sharedAIMovementLogic.Value;
            // Falls back to the AIMovementLogic on this GameObject when the shared variable is
            // empty.
            if(m_movementLogic == null)
            {
                m_movementLogic = GetComponent<AIMovementLogic>();
            }
        }

        public override void OnStart()
        {
            m_movementLogic.FollowNavmesh = false;

            // The priority is swapped on every start and put back in every OnEnd.
            if (m_updateAgentPriority)
            {
                NavMeshAgent agent = m_movementLogic.Agent;
                m_savePriority = agent.avoidancePriority;
                // Example: an agent priority of 50 with m_priority 5 becomes 5 while idling, and
                // OnEnd puts 50 back. NavMeshAgent treats lower values as more important.
                agent.avoidancePriority = m_priority;
            }
        }

        public override TaskStatus OnUpdate()
        {
            m_movementLogic.SetTargetRotation(0, true);
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            if (m_updateAgentPriority)
            {
                m_movementLogic.Agent.avoidancePriority = m_savePriority;
            }
        }
    }
}
