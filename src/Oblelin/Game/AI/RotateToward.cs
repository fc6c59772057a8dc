/*
 * Turns the agent to face a target transform in the horizontal plane, recomputing the goal every
 * tick so a moving target is tracked. Without animation, the transform is rotated directly at
 * m_rotationSpeed degrees per second. With animation, the direction is passed to the movement
 * logic until the agent is within m_minAngle. Then rotation control is taken from the agent and,
 * if m_waitForRotationComplete is set, the task waits for the smoothed direction to settle. A
 * missing target fails the task.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class RotateToward : Action
    {
        [SerializeField] private SharedAIMovementLogic m_sharedMovementLogic = default;
        [SerializeField] private SharedTransform m_target = default;
        /// <summary>
        /// Angle tolerance in degrees; at the default 0, the non-animated path succeeds only once
        /// RotateTowards has reached the exact goal rotation.
        /// </summary>
        [SerializeField] private float m_minAngle = 0f;
        [SerializeField] private bool m_waitForRotationComplete = true;
        [SerializeField] private bool m_useAnimation = true;
        [SerializeField] private float m_rotationSpeed = 180;

        private AIMovementLogic m_movementLogic = default;

        private bool m_rotated = false;

        public override void OnAwake()
        {
            m_movementLogic = m_sharedMovementLogic.Value;
        }

        public override void OnStart()
        {
            m_movementLogic.FollowNavmesh = false;
            m_movementLogic.UpdateRotation = true;
            m_rotated = false;
        }

        public override TaskStatus OnUpdate()
        {
            if( m_target.Value == null )
            {
                return TaskStatus.Failure;
            }

            Vector3 dir = m_target.Value.transform.position - transform.position;
            dir.y = 0;
            dir.Normalize();
            // Yaw that turns world forward onto the flattened direction to the target.
            Quaternion targetRot = Quaternion.FromToRotation( Vector3.forward, dir );

            if( !m_useAnimation )
            {
                transform.rotation = Quaternion.RotateTowards( transform.rotation, targetRot, Time.deltaTime * m_rotationSpeed );
                if( Quaternion.Angle( transform.rotation, targetRot ) <= m_minAngle )
                {
                    return TaskStatus.Success;
                }
            }
            else
            {
                if( m_rotated )
                {
                    // Second phase, repeated every tick until the smoothed direction drops below 1
                    // in magnitude.
                    m_movementLogic.SetTargetRotation( 0, true );

                    if( Mathf.Abs( m_movementLogic.DirectionSmoothed ) < 1f )
                    {
                        return TaskStatus.Success;
                    }
                    else
                    {
                        return TaskStatus.Running;
                    }
                }

                if( Quaternion.Angle( transform.rotation, targetRot ) <= m_minAngle )
                {
                    m_rotated = true;
                    m_movementLogic.UpdateRotation = false;

                    // Without waiting, the task ends as soon as the angle is within tolerance, and
                    // OnEnd zeroes the target rotation.
                    if( !m_waitForRotationComplete )
                    {
                        return TaskStatus.Success;
                    }
                    else
                    {
                        return TaskStatus.Running;
                    }
                }

                m_movementLogic.SetDirection( dir );
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            // Zeroes the target rotation when waiting or animating, and always gives rotation back
            // to the agent.
            if( m_waitForRotationComplete || m_useAnimation )
            {
                m_movementLogic.SetTargetRotation( 0.0f, false );
            }

            m_movementLogic.UpdateRotation = true;
        }
    }
}
