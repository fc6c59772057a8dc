/*
 * Makes a navmesh agent orbit a randomly placed circle near a spawn point for a fixed time, by
 * steering its velocity directly. GetPoint chooses a circle that already passes through the agent
 * and records where that orbit crosses the boundary circle around the spawn point. OnUpdate pushes
 * velocity toward the orbit tangent and picks a new circle once the agent reaches that crossing.
 * The agent is started in OnStart and stopped in OnEnd.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory( "Pyramid Anomaly" )]
    public class PyramidCircleMove : Action
    {
        [SerializeField] private SharedAIMovementLogic m_sharedMovementLogic = default;
        [SerializeField] private SharedVector3 m_spawnPoint = default;
        [SerializeField] private SharedFloat m_radiusArroundSpawnPoint = 5;
        [SerializeField] private SharedFloat m_minRange = 4;
        [SerializeField] private SharedFloat m_maxRange = 6;
        [SerializeField] private SharedFloat m_maxTime = 1;

        private float m_randomRadius = default;
        private Vector3 m_collisionPoint = default;
        private Vector3 m_randomCenter = default;
        private AIMovementLogic m_movementLogic = default;
        private float m_moveTime = default;


        public override void OnAwake()
        {
            m_movementLogic = m_sharedMovementLogic.Value;
        }
        public override void OnStart()
        {
            GetPoint();
            m_movementLogic.Agent.isStopped = false;
        }

        private void GetPoint()
        {
            Vector3 randomDir = Random.insideUnitCircle.normalized.ToVector3XZ();
            // The center is placed at the agent height, so the radius and the orbit tangent stay
            // in the XZ plane.
            m_randomCenter = m_spawnPoint.Value + randomDir * Random.Range( m_minRange.Value, m_maxRange.Value );
            m_randomCenter.y = transform.position.y;
            // The radius is the agent's own distance from the center, so the agent starts on the
            // orbit.
            m_randomRadius = Vector3.Distance( m_randomCenter, transform.position );

            // If the orbit does not meet the circle around the spawn point, m_collisionPoint keeps
            // its previous value.
            if( CircleUtils.Collide( m_spawnPoint.Value.ToVector2XZ(), m_radiusArroundSpawnPoint.Value,
                                     m_randomCenter.ToVector2XZ(), m_randomRadius, out var collisionPoint, out var _ ) )
            {
                m_collisionPoint = collisionPoint.ToVector3XZ();
            }
            m_moveTime = 0;
        }

        public override TaskStatus OnUpdate()
        {
            m_moveTime += Time.deltaTime;
            if( m_moveTime >= m_maxTime.Value )
            {
                return TaskStatus.Success;
            }

            // 0.0625 is 0.25 squared: within a quarter unit of the crossing point a fresh circle
            // is picked.
            if( Vector3.SqrMagnitude( transform.position - m_collisionPoint ) <= 0.0625f )
            {
                GetPoint();
            }

            // The cross product of the outward radial direction with up gives the orbit's tangent,
            // scaled to the agent's top speed.
            Vector3 desired = Vector3.Cross( ( transform.position - m_randomCenter ).normalized, Vector3.up ) * m_movementLogic.Agent.speed;
            Vector3 velocity = m_movementLogic.Agent.velocity;
            desired -= velocity;
            // The velocity change per tick is capped at the agent's acceleration value, not scaled
            // by frame time, and the resulting velocity is capped at top speed.
            desired = Vector3.ClampMagnitude( desired, m_movementLogic.Agent.acceleration );

            velocity += desired;
            m_movementLogic.Agent.velocity = Vector3.ClampMagnitude( velocity, m_movementLogic.Agent.speed );

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Setting isStopped is only valid while the agent sits on a navmesh.
            if( m_movementLogic.Agent.isOnNavMesh )
            {
                m_movementLogic.Agent.isStopped = true;
            }
        }
    }
}
