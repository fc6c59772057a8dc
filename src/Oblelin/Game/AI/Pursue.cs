/*
 * Movement action that chases the shared target and succeeds once within the agent's stopping
 * distance. It aims at a point extrapolated from how far the target moved since the previous
 * frame.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Movement")]
    public class Pursue : MovementTask
    {
        [SerializeField] SharedTransform m_target;
        Vector3 m_targetPosition = Vector3.zero;
        private const float STEPS = 10f;

        public override TaskStatus OnUpdate()
        {
            if(m_target.Value == null)
            {
                return TaskStatus.Failure;
            }

            if (Vector3.Distance(transform.position, m_target.Value.position) <= m_movementLogic.Agent.stoppingDistance)
            {
                return TaskStatus.Success;
            }

            float distanceToTarget = (m_target.Value.transform.position - transform.position).magnitude;
            float speed = m_movementLogic.Agent.velocity.magnitude;

            float steps;
            // Example: a distance of 1 with speed 4 gives steps 2.5, while a distance of 10 at the
            // same speed gives the full 10.
            if (speed <= distanceToTarget)
            {
                steps = STEPS;
            }
            else
            {
                steps = distanceToTarget / speed * STEPS;
            }
            
            Vector3 lastPosition = m_targetPosition;
            m_targetPosition = m_target.Value.position;
            // The last frame's movement is scaled by steps, so a target that moved 0.1 with steps
            // 10 is led by 1 unit.
            Vector3 targetPosition = m_targetPosition + (m_targetPosition - lastPosition) * steps;
            targetPosition.y = transform.position.y;
            
            m_movementLogic.Agent.isStopped = false;
            
            m_movementLogic.Agent.SetDestinationOrClosest(targetPosition, 1f);            
            
            return TaskStatus.Running;
        }
    }
}
