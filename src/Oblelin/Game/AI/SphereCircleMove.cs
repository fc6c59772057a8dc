/*
 * Moves a sphere anomaly in circles near its spawn point by writing the NavMesh agent's velocity
 * directly. OnStart stops the agent's own pathing and picks a circle centre. Each OnUpdate steers
 * the velocity toward the circle's tangent, and after a random span (5 to 8 seconds by default) it
 * picks a new centre. OnEnd zeroes the velocity; the task never finishes on its own.
 */
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Sphere Anomaly")]
    public class SphereCircleMove : BehaviorDesigner.Runtime.Tasks.Action
    {
        [SerializeField] private SharedAIMovementLogic m_movementLogic;
        [SerializeField] private float m_moveSpeed = 3f;
        [SerializeField] private float m_maxAcceleration = 2f;
        [SerializeField] private float m_minCircleTime = 5f;
        [SerializeField] private float m_maxCircleTime = 8f;
        [SerializeField] private float m_circleRadius = 3f;
        [SerializeField] private BehaviorDesigner.Runtime.SharedVector3 m_spawnPoint;
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_idleRadius;
        private NavMeshAgent m_agent;
        private float m_currentCircleTime;
        private float m_randomCircleTime;
        private Vector3 m_velocity;
        private Vector3 m_circleCenter;

        public override void OnAwake()
        {
            base.OnAwake();
            m_agent = m_movementLogic.Value.Agent;
        }

        public override void OnStart()
        {
            base.OnStart();
            // The agent is stopped so it does not follow a path of its own; OnUpdate sets its
            // velocity by hand.
            m_agent.isStopped = true;
            StartNewCircle();
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            // Tangent of the circle at the current position, scaled to m_moveSpeed. Example: one
            // unit along +X from the centre gives Cross((1,0,0), up) = (0,0,1).
            Vector3 desired = Vector3.Cross((transform.position - m_circleCenter).normalized, Vector3.up) * m_moveSpeed;
            Vector3 velocity = m_agent.velocity;

            desired -= velocity;
            // The change is capped per frame, not per second. Example: speed 3 and acceleration 2,
            // starting at rest, give 2 on the first frame and 3 on the second.
            desired = Vector3.ClampMagnitude(desired, m_maxAcceleration);
            velocity += desired;

            // The final speed is held at or below m_moveSpeed.
            m_agent.velocity = Vector3.ClampMagnitude(velocity, m_moveSpeed);

            m_currentCircleTime += Time.deltaTime;
            if (m_currentCircleTime >= m_randomCircleTime)
            {
                StartNewCircle();
            }
            
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_agent.velocity = Vector3.zero;
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(m_circleCenter, 0.25f);
        }
        
        private void StartNewCircle()
        {
            m_currentCircleTime = 0f;
            m_randomCircleTime = Random.Range(m_minCircleTime, m_maxCircleTime);
            
            // Outside the idle radius the old centre is kept. Before any centre has been picked,
            // that is the zero vector.
            if (Vector3.Distance(transform.position, m_spawnPoint.Value) >= m_idleRadius.Value)
            {
                return;
            }

            // Retries until the whole circle fits inside the idle radius. When no centre can pass,
            // the centre nearest the spawn point is used instead.
            Vector3 toSpawn = Vector3.ProjectOnPlane(m_spawnPoint.Value - transform.position, Vector3.up).normalized;
            // Standing on the spawn point normalizes to zero, so a fixed forward axis is used
            // instead.
            if (toSpawn == Vector3.zero)
            {
                toSpawn = Vector3.forward;
            }
            Vector3 nearestCenter = toSpawn * m_circleRadius + transform.position;
            // Example: idle radius 5, circle radius 3, character on the spawn point. The centre
            // lies 3 away, and 3 + 3 = 6 >= 5, so this nearest centre is taken.
            if (Vector3.Distance(nearestCenter, m_spawnPoint.Value) + m_circleRadius >= m_idleRadius.Value)
            {
                m_circleCenter = nearestCenter;
                return;
            }
            do
            {
                // Each try places the centre one circle radius from the character in a random
                // horizontal direction, so the character starts on the new circle.
                m_circleCenter = Random.insideUnitCircle.ToVector3XZ().normalized * m_circleRadius + transform.position;
            }
            while (Vector3.Distance(m_circleCenter, m_spawnPoint.Value) + m_circleRadius > m_idleRadius.Value);
        }
    }
}
