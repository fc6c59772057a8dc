/*
 * Movement task that keeps moving the agent away from a target until it is at least m_fleeDistance
 * away, then succeeds. Each frame it predicts the target's position from its movement since the
 * last frame, scaled by a step count that depends on the agent's speed relative to the distance.
 * It then sets the destination MAX_PREDICTION units directly away from that predicted point, at
 * the agent's own height.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Movement")]
    public class Flee : MovementTask
    {
        private const float MAX_PREDICTION = 5f;
        private const float STEPS = 10f;

        [SerializeField]
        private SharedFloat m_fleeDistance = 3;
        [SerializeField]
        private SharedTransform m_target;

        private Vector3 m_targetPosition;

        public override TaskStatus OnUpdate()
        {
            if (m_target.Value == null)
                return TaskStatus.Failure;

            if (Vector3.Distance(transform.position, m_target.Value.position) >= m_fleeDistance.Value)
                return TaskStatus.Success;

            var distanceToTarget = (m_target.Value.transform.position - transform.position).magnitude;
            var currentVelocity = ((Vector3)m_steering.Velocity).magnitude;

            float numDeltaSteps;
            if (currentVelocity <= distanceToTarget / STEPS)
                numDeltaSteps = STEPS;
            else
                numDeltaSteps = (distanceToTarget / currentVelocity) * STEPS;

            // The target's displacement since the previous frame stands in for its velocity.
            var oldPosition = m_targetPosition;
            m_targetPosition = m_target.Value.position;

            var futurePosition = m_targetPosition + (m_targetPosition - oldPosition) * numDeltaSteps;
            var desiredPosition = transform.position + (transform.position - futurePosition).normalized * MAX_PREDICTION;
            desiredPosition.y = transform.position.y;

            m_movementLogic.Agent.SetDestinationOrClosest(desiredPosition, 1);
            return TaskStatus.Running;
        }
    }
}
