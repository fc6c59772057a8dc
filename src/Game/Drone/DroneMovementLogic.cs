/*
 * Moves the drone toward a point made of a center plus an offset. Each NMethod first refreshes the
 * target center from its target transform plus fly height and a sine bob. It then computes a
 * mode-specific target offset, and finally either teleports or smooths toward center plus offset.
 * Offset calculations check the path with a capsule overlap and, if it is blocked, search for a
 * free spot around the center. Height limiters registered by trigger volumes cap the vertical
 * target during smooth moves.
 */
using System.Collections.Generic;
using Oblelin.Game.Interactions;
using Engine.NGraph.Runtime;
using UnityEngine;

namespace Game.Drone
{
    [NSubject]
    public class DroneMovementLogic : MonoBehaviour
    {
        private const int MAXIMUM_COLLIDERS = 32;
        private const int MAXIMUM_HITS = 32;
        private const float NORMALIZE_EPSILON = 0.01f;
        /// <summary>
        /// Degree step between candidate slots, which are tried alternately on each side.
        /// </summary>
        private const float ANGLE_INCREMENT = 5f;

        private const float ACCEPTABLE_DIST = 3f;
        
        public DroneMovementConfig Config { private get; set; }

        public Transform FollowTarget { private get; set; }

        public Transform GoToTarget { private get; set; }

        /// <summary>
        /// m_targetOffset and m_targetCenter are where the drone wants to be; m_offset and m_center
        /// are the smoothed values actually used for the position.
        /// </summary>
        private Vector3 m_targetOffset = Vector3.zero;
        private Vector3 m_offset = Vector3.zero;
        private Vector3 m_targetCenter = Vector3.zero;
        private Vector3 m_center = Vector3.zero;
        /// <summary>
        /// Physics query buffers are reused, so the NonAlloc calls drop any hits beyond 32.
        /// </summary>
        private readonly Collider[] m_colliderBuffer = new Collider[MAXIMUM_COLLIDERS];
        private readonly RaycastHit[] m_hitBuffer = new RaycastHit[MAXIMUM_HITS];

        [NMethod]
        public void MovePatrol()
        {
            RefreshCenterPoint(FollowTarget);
            CalcPatrolOffset();
            MoveOrTeleport(DroneMovementAction.Patrol, FollowTarget);
        }

        [NMethod]
        public void MoveFollow()
        {
            RefreshCenterPoint(FollowTarget);
            CalcFollowOffset();
            MoveOrTeleport(DroneMovementAction.Follow, FollowTarget);
        }

        [NMethod]
        public void MoveCommunicator()
        {
            RefreshCenterPoint(FollowTarget);
            CalcCommunicatorOffset();
            MoveOrTeleport(DroneMovementAction.Communicator, FollowTarget);
        }

        [NMethod]
        public void GoTo()
        {
            // With no GoTo target, nothing is moved this call.
            if (GoToTarget == null) return;
            RefreshCenterPoint(GoToTarget);
            CalcGoToOffset();
            MoveOrTeleport(DroneMovementAction.GoTo, GoToTarget);
        }

        public bool IsNearbyGoToTarget()
        {
            // Requires GoToTarget to be set; only the horizontal distance is compared with 3
            // units.
            Vector3 offset = transform.position - GoToTarget.position;
            offset.y = 0;
            return offset.magnitude < ACCEPTABLE_DIST;
        }

        private void RefreshCenterPoint(Transform target)
        {
            m_targetCenter = target.position;
            // For example, FlyHeight 2 with FloatingMagnitude 0.3 keeps the center between 1.7 and
            // 2.3 units above the target.
            m_targetCenter.y += Config.FlyHeight +
                                Config.FloatingMagnitude * Mathf.Sin(Config.FloatingFrequency * Time.time);
        }
        
        public Vector3 GetCenter()
        {
            // Unlike RefreshCenterPoint, this has no bob and always uses FollowTarget.
            var followPos = FollowTarget.position;
            followPos.y += Config.FlyHeight;
            return followPos;
        }

        private void CalcPatrolOffset()
        {
            // PatrolSpeed acts as degrees per second about the vertical axis, so the offset
            // circles the center.
            m_targetOffset = Quaternion.Euler(0, Config.PatrolSpeed * Time.deltaTime, 0) *
                             m_targetOffset;
            float magnitude = m_targetOffset.magnitude;
            // A zero offset, for example after GoTo cleared it, has no direction to rotate, so
            // patrol restarts along world forward.
            if (magnitude < NORMALIZE_EPSILON)
            {
                m_targetOffset = Vector3.forward;
            }
            else
            {
                m_targetOffset /= magnitude;
            }

            float targetMagnitude = Config.PatrolRadius;
            // The patrol radius is shortened to the nearest solid hit along the offset, keeping
            // the target point in front of obstacles; trigger hits are ignored.
            int cnt = Physics.SphereCastNonAlloc(m_targetCenter, Config.DroneRadius, m_targetOffset,
                m_hitBuffer, Config.PatrolRadius, Config.ObstacleMask);
            for (int i = 0; i < cnt; ++i)
            {
                if (m_hitBuffer[i].collider.isTrigger) continue;
                if (m_hitBuffer[i].distance < targetMagnitude) targetMagnitude = m_hitBuffer[i].distance;
            }

            m_targetOffset *= targetMagnitude;
            
            AvoidCollision();
        }

        private void CalcFollowOffset()
        {
            // Points FollowRadius units out along the follow target's facing, turned FollowAngle
            // degrees about the vertical axis.
            m_targetOffset =
                Quaternion.Euler(0, Config.FollowAngle, 0) * FollowTarget.forward *
                Config.FollowRadius;
            
            AvoidCollision();
        }

        private void CalcGoToOffset()
        {
            m_targetOffset = Vector3.zero;
            
            AvoidCollision();
        }

        private void CalcCommunicatorOffset()
        {
            // Unit length, so the drone aims one unit from the center in the ConversationAngle
            // direction in world space.
            m_targetOffset = Quaternion.Euler(0, Config.ConversationAngle, 0) *
                            Vector3.forward;
            
            AvoidCollision();
        }
        
        private void AvoidCollision()
        {
            var targetPosition = m_targetCenter + m_targetOffset;
            // The path counts as clear until a solid collider is hit.
            bool isClear = true;
            // The capsule spans from the current position to the target point, so a blocked route
            // counts the same as a blocked target.
            int cnt = Physics.OverlapCapsuleNonAlloc(transform.position, targetPosition, Config.DroneRadius,
                m_colliderBuffer, Config.ObstacleMask);
            for (int i = 0; i < cnt; i++)
            {
                if (!m_colliderBuffer[i].isTrigger)
                {
                    isClear = false;
                    break;
                }
            }

            if (isClear) return;
            
            FindEmptySlot();
        }

        private void FindEmptySlot()
        {
            // if target position occupied, go find an empty place to fly
            float delta = 0;

            // Candidates go 0, 5, -5, 10, -10 ... 180, -180 degrees, then delta becomes 185 and
            // the loop ends, for 73 tries at most. If none is clear, the offset stays as computed.
            while (delta <= 180f && delta >= -180f)
            {
                // Candidates are placed around the drone's current horizontal bearing from the
                // center, at FollowRadius whatever the mode.
                var diff = transform.position - m_targetCenter;
                diff.y = 0;
                float distance = diff.magnitude;
                if (distance < NORMALIZE_EPSILON)
                {
                    // Directly above the center there is no bearing, so the current target offset
                    // supplies the direction.
                    diff = m_targetOffset;
                }
                else
                {
                    diff /= distance;
                }
                diff = Quaternion.AngleAxis(delta, Vector3.up) * diff *
                       Config.FollowRadius;
                var potentialPosition = m_targetCenter + diff;
                
                bool isClear = true;

                int cnt = Physics.OverlapSphereNonAlloc(potentialPosition, Config.DroneRadius,
                    m_colliderBuffer, Config.ObstacleMask);
                for (int i = 0; i < cnt; i++)
                {
                    if (!m_colliderBuffer[i].isTrigger)
                    {
                        isClear = false;
                        break;
                    }
                }

                if (isClear)
                {
                    m_targetOffset = diff;
                    break;
                }

                // reverse the angle
                if (delta > 0)
                {
                    delta = -delta;
                }
                else
                {
                    delta = -delta + ANGLE_INCREMENT;
                }
            }
        }

        private void MoveOrTeleport(DroneMovementAction movementType, Transform target)
        {
            var toTarget = transform.position - target.position;
            toTarget.y = 0;
            float distance = toTarget.magnitude;
            // Distance is measured horizontally from the target transform, not the target point.
            // Beyond WarpDistance the smoothed center and offset are snapped too, so smoothing
            // does not drag the drone back.
            if (distance > Config.WarpDistance)
            {
                m_center = m_targetCenter;
                m_offset = m_targetOffset;
                transform.position = m_targetCenter + m_targetOffset;
            }
            else
            {
                SmoothMove(distance, movementType);
            }
        }

        private void SmoothMove(float distance, DroneMovementAction movementType)
        {
            float moveSpeed = GetMoveSpeed(movementType);
            
            // The center follows with a speed-based lerp, while the offset uses SmoothDamp with a
            // smooth time read from a curve by distance.
            m_center = Vector3.Lerp(m_center, m_targetCenter, Time.deltaTime * moveSpeed);
            m_offset = Vector3.SmoothDamp(m_offset, m_targetOffset, ref m_velocity, Config.FlySmoothTimeVsDistance.Evaluate(distance));
            var wantedPos = m_center + m_offset;
            
            float targetY = wantedPos.y;
            // Each limiter's ceiling is measured from FollowTarget's height; with no limiters,
            // targetY stays unchanged.
            foreach (var limiter in m_limiters)
                targetY = Mathf.Min(targetY, FollowTarget.position.y + limiter.GetHeightLimit(transform.position, Config.FlyHeight));

            // Only height is eased by VerticalSharpness; the horizontal part of wantedPos is
            // applied directly.
            wantedPos.y = Mathf.Lerp(transform.position.y, targetY, Config.VerticalSharpness * Time.deltaTime);
            transform.position = wantedPos;
        }

        private Vector3 m_velocity = Vector3.zero;
        /// <summary>
        /// A set, so repeated trigger entries from one limiter are stored once.
        /// </summary>
        private readonly HashSet<DroneHeightLimiter> m_limiters = new();

        public void AddHeightLimiter(DroneHeightLimiter limiter) => m_limiters.Add(limiter);

        public void RemoveHeightLimiter(DroneHeightLimiter limiter) => m_limiters.Remove(limiter);

        /// <summary>
        /// Patrol and any unlisted action share FollowSpeed.
        /// </summary>
        private float GetMoveSpeed(DroneMovementAction movementType) => movementType switch
        {
            DroneMovementAction.Follow => Config.FollowSpeed,
            DroneMovementAction.Communicator => Config.ConversationFollowSpeed,
            DroneMovementAction.Patrol => Config.FollowSpeed,
            DroneMovementAction.GoTo => Config.GoToSpeed,
            _ => Config.FollowSpeed,
        };
    }
}
