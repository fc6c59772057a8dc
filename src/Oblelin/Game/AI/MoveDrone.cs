/*
 * Behavior-tree task that first brings the drone onto a ring of radius m_radiusAroundTarget around
 * the target and then circles it along that ring. While approaching, the agent heads for a point
 * one unit past the ring, or straight at the target if the line from the target toward the drone
 * is blocked. A smoothed avoidance push from the steering logic is added during the approach. Once
 * the drone is within CIRCLE_STOP_DISTANCE of the ring, it picks a random end bearing and orbit
 * side, stops the agent and steps it along the ring each frame. The orbit succeeds near the end
 * point or when a sideways sphere cast meets a neighbour. It returns to approach when its view of
 * the target is blocked.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using Oblelin.Engine;
using Oblelin.Game.AI;

namespace Oblelin.Game.AI
{
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Drone Anomaly")]
    public class MoveDrone : CharacterAction<DroneAnomalyLogic>
    {
        const float SPHERE_CAST_RADIUS = 0.25f;
        const float ARRIVE_DISTANCE = 1;
        /// <summary>
        /// The approach ends once the distance to the target differs from the radius by less than
        /// this.
        /// </summary>
        const float CIRCLE_STOP_DISTANCE = 0.25f;
        const float INNER_RADIUS_OFFSET = 1.0f;

        [SerializeField]
        private SharedFloat m_radiusAroundTarget = 7f;
        [SerializeField]
        private float m_stopDistance = ARRIVE_DISTANCE;
        [SerializeField]
        private Vector3 m_rayOffset = new Vector3(0, 1.0f, 0);
        [SerializeField]
        private float m_rotationSpeed = 1000;

        /// <summary>
        /// Width in degrees of the random window around the current bearing from which the orbit's
        /// end bearing is drawn. With 90, the end point lies within 45 degrees either side.
        /// </summary>
        [SerializeField]
        private float m_randomSampleAngle = 90;
        /// <summary>
        /// Degrees per second that the orbit bearing advances.
        /// </summary>
        [SerializeField]
        private float m_circleSpeed = 50;

        /// <summary>
        /// Orbit speed in units per second, scaled down within ARRIVE_DISTANCE of the ring point.
        /// </summary>
        [SerializeField]
        private float m_turnMoveSpeed = 15;

        [SerializeField]
        private float m_neighborAvoidanceForce = 2;
        [SerializeField]
        private float m_avoidanceMaxDistance = 3.5f;
        [SerializeField]
        private float m_avoidanceLerpSpeed = 3;

        [SerializeField]
        private SharedTransform m_target;
        [SerializeField]
        private SharedAIMovementLogic m_sharedMovementLogic;

        [SerializeField]
        private LayerMask m_mask;
        [SerializeField]
        private LayerMask m_neighborMask;
        /// <summary>
        /// Length of the sideways sphere cast in IsGoingToCollide.
        /// </summary>
        [SerializeField]
        private float m_neighborDistanceCheck;

        bool m_movingToTarget = true;
        RaycastHit[] m_obstacleHits = new RaycastHit[8];

        AIMovementLogic m_movementLogic;
        NavMeshAgent m_agent;

        /// <summary>
        /// Either +1 or -1. It sets the orbit direction and which side is checked for neighbours.
        /// </summary>
        float m_direction;
        Vector3 m_targetDirection;
        /// <summary>
        /// The current orbit bearing from the target, scaled to the radius while circling.
        /// </summary>
        Vector3 m_currentDirection;
        Vector3 m_separation;

        public override void OnAwake()
        {
            base.OnAwake();
            // There is no GetComponent fallback here, so the shared movement logic must hold a
            // value by the time this task wakes.
            m_movementLogic = m_sharedMovementLogic.Value;
            m_agent = m_movementLogic.Agent;
        }

        public override void OnStart()
        {
            m_agent.isStopped = false;
            m_movementLogic.UpdateRotation = false;
            m_movingToTarget = true;
            m_separation = Vector3.zero;
        }

        /// <summary>
        /// The end bearing is the current target-to-drone bearing turned by a random yaw.
        /// m_direction is the sign of the reversed end bearing dotted with the drone's right
        /// vector, and Mathf.Sign gives 1 for zero.
        /// </summary>
        void GetRandomDirection()
        {
            var direction = (transform.position - m_target.Value.position).normalized;
            m_targetDirection = Quaternion.Euler(0, Random.Range(-m_randomSampleAngle * 0.5f, m_randomSampleAngle * 0.5f), 0) * direction;
            m_currentDirection = direction;

            var sign = Mathf.Sign(Vector3.Dot(-m_targetDirection, transform.right));
            m_direction = sign;
        }

        /// <summary>
        /// Up to 8 hits are checked. Hits on the drone itself, or on objects parented to
        /// ShieldAttachPoint, do not count.
        /// </summary>
        bool IsGoingToCollide()
        {
            var count = Physics.SphereCastNonAlloc(new Ray(transform.position + m_rayOffset, transform.right * -m_direction), SPHERE_CAST_RADIUS, m_obstacleHits, m_neighborDistanceCheck, m_neighborMask, QueryTriggerInteraction.Ignore);
            for (var i = 0; i < count; i++)
            {
                if (m_obstacleHits[i].transform != transform && m_obstacleHits[i].transform.parent != Character.ShieldAttachPoint)
                    return true;
            }

            return false;
        }

        public override TaskStatus OnUpdate()
        {
            if (m_target.Value == null)
                return TaskStatus.Failure;

            // The orbit end point on the ring. Only the circle phase checks distance to it.
            var destination = m_target.Value.position + m_targetDirection * m_radiusAroundTarget.Value;
            var directionToTarget = (m_target.Value.position - transform.position).XZ();
            var distanceToTarget = directionToTarget.magnitude;
            var normalizedDirection = directionToTarget / distanceToTarget;

            Quaternion rotation;
            if (m_movingToTarget)
            {
                // This value is +1 outside the ring and -1 inside it. For example, with radius 7,
                // a drone 10 units away is sent to 6 units from the target, and a drone 4 units
                // away is sent to 8 units.
                var targetDistance = 1 * Mathf.Sign(distanceToTarget - m_radiusAroundTarget.Value);
                var desiredPosition = m_target.Value.position + -normalizedDirection * (m_radiusAroundTarget.Value - targetDistance);

                // If a collider on m_mask lies between the target and the ring on the drone's
                // side, the drone heads for the target itself.
                if (Physics.Raycast(new Ray(m_target.Value.position + m_rayOffset, -normalizedDirection), out _, m_radiusAroundTarget.Value, m_mask, QueryTriggerInteraction.Ignore))
                {
                    m_agent.destination = m_target.Value.position;
                }
                else
                {
                    m_agent.destination = desiredPosition;

                    if (Mathf.Abs(distanceToTarget - m_radiusAroundTarget.Value) < CIRCLE_STOP_DISTANCE)
                    {
                        m_agent.isStopped = true;
                        // GetRandomDirection also sets m_currentDirection, but it is replaced here
                        // by the current bearing, which is scaled to the radius on the next
                        // circling frame.
                        GetRandomDirection();
                        m_currentDirection = -normalizedDirection;
                        m_movingToTarget = false;
                    }
                }

                // Blends toward the steering avoidance vector by deltaTime * m_avoidanceLerpSpeed
                // each frame, which damps sudden pushes between drones.
                m_separation = Vector3.Lerp(m_separation, m_movementLogic.SteeringLogic.Avoid(m_avoidanceMaxDistance), Time.deltaTime * m_avoidanceLerpSpeed);
                m_movementLogic.Agent.Move(m_separation * m_neighborAvoidanceForce * Time.deltaTime);
            }
            else
            {
                // The view counts as blocked only when the first hit within the radius is not the
                // target's own transform.
                var viewBlocked = Physics.Raycast(new Ray(transform.position + m_rayOffset, (m_target.Value.position - transform.position + m_rayOffset).XZ()), out var hitInfo, m_radiusAroundTarget.Value, m_mask, QueryTriggerInteraction.Ignore) && hitInfo.collider.transform != m_target.Value;
                if (viewBlocked)
                {
                    m_movingToTarget = true;
                    m_agent.isStopped = false;
                    return TaskStatus.Running;
                }

                if(IsGoingToCollide())
                {
                    return TaskStatus.Success;
                }

                // For example, at 50 deg/s and 60 fps the bearing turns about 0.83 degrees a
                // frame, which is about 0.1 units along a 7-unit ring.
                m_currentDirection = Quaternion.Euler(0, m_circleSpeed * Time.deltaTime * m_direction, 0) * m_currentDirection;
                m_currentDirection = m_currentDirection.normalized * m_radiusAroundTarget.Value;

                var circlePosition = m_target.Value.position + m_currentDirection;

                if ((transform.position - destination).sqrMagnitude <= m_stopDistance * m_stopDistance)
                {
                    return TaskStatus.Success;
                }

                // If the ring point is not within 0.25 units of the NavMesh, a new end bearing and
                // side are drawn and the frame ends.
                if (NavMesh.SamplePosition(circlePosition, out var hit, SPHERE_CAST_RADIUS, NavMesh.AllAreas))
                {
                    var dist = hit.position - transform.position;
                    if (circlePosition.sqrMagnitude > 0)
                    {
                        var speed = dist.magnitude;
                        // The drone moves at m_turnMoveSpeed toward the snapped point, and within
                        // 1 unit the speed is multiplied by the distance. For example, 0.5 units
                        // away gives 7.5 units/s when m_turnMoveSpeed is 15. The position is
                        // written through nextPosition while the agent is stopped.
                        var vel = dist / speed * m_turnMoveSpeed;
                        if (speed < ARRIVE_DISTANCE)
                            vel *= speed;

                        m_agent.destination = hit.position;
                        m_agent.nextPosition = transform.position + vel * Time.deltaTime;
                    }          
                }
                else
                {
                    GetRandomDirection();
                    return TaskStatus.Running;
                }
            }

            // Every frame that gets this far turns the drone toward the target in the horizontal
            // plane.
            rotation = Quaternion.FromToRotation(Vector3.forward, normalizedDirection);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, m_rotationSpeed * Time.deltaTime);
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            // Unity reports an error when isStopped is set on an agent that is off the NavMesh,
            // hence the guard.
            if (m_agent.isOnNavMesh)
            {
                m_agent.isStopped = true;
                m_movementLogic.UpdateRotation = true;
            }
        }
    }
}
