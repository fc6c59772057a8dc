/*
 * Behavior-tree action that orbits the agent around a target at m_radius while turning it to face
 * the target, and runs until the target is lost. OnStart sets the starting angle from the current
 * bearing and turns on NavMesh following. Each update sends the agent to the ring point at m_angle
 * and turns it toward the target at the agent's angular speed. The angle only starts to advance
 * after the agent first comes within TRANSITION_DISTANCE of its destination, so it reaches the
 * ring before orbiting.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Oblelin.Engine;
using BehaviorDesigner.Runtime;
using Oblelin.Game.AI;

namespace Oblelin.Game.AI
{
    [TaskCategory("Drone Anomaly")]
    public class RotateAroundTarget: Action
    {
        [SerializeField]
        SharedFloat m_radius = 5;
        [SerializeField]
        float m_rotationSpeed = 5;
        [SerializeField]
        SharedTransform m_target;
        [SerializeField]
        private SharedAIMovementLogic m_sharedMovementLogic;

        AIMovementLogic m_movementLogic;
        float m_angle;
        bool m_transitioningToCircle = true;
        const float TRANSITION_DISTANCE = 0.25f;

        public override void OnAwake()
        {
            m_movementLogic = m_sharedMovementLogic.Value;
            if (m_movementLogic == null)
                m_movementLogic = GetComponent<AIMovementLogic>();
        }

        public override void OnStart()
        {
            if (m_target.Value == null)
                return;

            m_transitioningToCircle = true;
            var directionToTarget = transform.position - m_target.Value.position;
            directionToTarget.y = 0;
            // The starting angle is the signed angle about world up between the flattened bearing
            // from the target and the world X axis.
            m_angle = Vector3.SignedAngle(directionToTarget.normalized, Vector3.right, Vector3.up);

            m_movementLogic.FollowNavmesh = true;
            m_movementLogic.Agent.updateRotation = false;
        }

        public override TaskStatus OnUpdate()
        {
            if (m_target.Value == null)
                return TaskStatus.Failure;

            // The ring point is taken from cos and sin of the angle on the XZ plane and kept at
            // the agent's own height.
            var circlePosition = m_target.Value.position + new Vector3(Mathf.Cos(m_angle * Mathf.Deg2Rad), 0, Mathf.Sin(m_angle * Mathf.Deg2Rad)) * m_radius.Value;
            circlePosition.y = transform.position.y;
            m_movementLogic.Agent.SetDestinationOrClosest(circlePosition, 1);

            var lookDirection = m_target.Value.position - transform.position;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(lookDirection), m_movementLogic.Agent.angularSpeed * Time.deltaTime);
            if(m_transitioningToCircle)
            {
                if(m_movementLogic.Agent.remainingDistance < TRANSITION_DISTANCE)
                    m_transitioningToCircle = false;
            }
            else 
            {
                // Keeps the angle in (0, 360] before advancing it; for example, 365 becomes 5 and
                // 0 becomes 360.
                if (m_angle >= 360)
                    m_angle -= 360;

                if (m_angle <= 0)
                    m_angle += 360;

                // m_rotationSpeed is in degrees per second, so the default of 5 takes 72 seconds
                // for a full circle.
                m_angle += m_rotationSpeed * Time.deltaTime;
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_movementLogic.Agent.updateRotation = true;
            m_movementLogic.FollowNavmesh = false;
        }
    }
}
