/*
 * Turns the agent by a yaw angle, either relative to its current facing or to an absolute world
 * heading, and finishes once it is within ANGLE_MARGIN degrees of the goal. Without animation, it
 * rotates the transform directly at m_rotationSpeed. With animation, it feeds the goal direction
 * to the movement logic each tick, then takes rotation away from the agent and waits for the
 * smoothed direction to settle. OnStart computes the goal once, so changing m_angle later does not
 * affect a running task.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class Rotate : Action
    {
        public enum RotationMode
        {
            Local,
            Absolute,
        }

        [SerializeField] private SharedAIMovementLogic m_movementLogic = default;
        [SerializeField] private bool m_useAnimation = true;
        [SerializeField] private SharedFloat m_angle = default;
        [SerializeField] private SharedFloat m_rotationSpeed = 180;
        [SerializeField] private RotationMode m_mode = default;

        /// <summary>
        /// Tolerance in degrees for counting the turn as done.
        /// </summary>
        private const float ANGLE_MARGIN = 2;

        private Quaternion m_targetRotation = default;
        private Vector3 m_direction = default;

        private bool m_rotated = false;

        public override void OnStart()
        {
            base.OnStart();

            m_rotated = false;
            var dirQuat = Quaternion.Euler( 0, m_angle.Value, 0 );
            if( m_mode == RotationMode.Local )
            {
                m_targetRotation = transform.rotation * dirQuat;
                // Example: with the agent facing +Z and an angle of 30, the goal is a yaw 30
                // degrees to its right, and the direction vector matches it.
                m_direction = dirQuat * transform.forward;
            }
            else
            {
                m_targetRotation = dirQuat;
                m_direction = dirQuat * Vector3.forward;
            }

            m_movementLogic.Value.FollowNavmesh = false;
            m_movementLogic.Value.UpdateRotation = true;
            // The animated turn is only started when the goal is farther away than the margin.
            if( m_useAnimation && Quaternion.Angle( transform.rotation, m_targetRotation ) > ANGLE_MARGIN )
            {
                m_movementLogic.Value.SetDirection( m_direction );
            }
        }

        public override TaskStatus OnUpdate()
        {
            if( m_rotated )
            {
                if( m_useAnimation )
                {
                    m_movementLogic.Value.SetTargetRotation( 0, true );
                }

                // After the turn, the task waits until the smoothed direction value drops below 1
                // in magnitude before succeeding.
                if( Mathf.Abs( m_movementLogic.Value.DirectionSmoothed ) < 1f )
                {
                    return TaskStatus.Success;
                }
                else
                {
                    return TaskStatus.Running;
                }
            }
            else
            {
                if( Quaternion.Angle( transform.rotation, m_targetRotation ) <= ANGLE_MARGIN )
                {
                    if( !m_useAnimation )
                    {
                        return TaskStatus.Success;
                    }

                    m_rotated = true;
                    m_movementLogic.Value.UpdateRotation = false;
                    return TaskStatus.Running;
                }

                if( m_useAnimation )
                {
                    m_movementLogic.Value.SetDirection( m_direction );
                }
                else
                {
                    // At the default 180 degrees per second, a 90-degree turn takes about half a
                    // second.
                    transform.rotation = Quaternion.RotateTowards( transform.rotation, m_targetRotation, Time.deltaTime * m_rotationSpeed.Value );
                }
                return TaskStatus.Running;
            }
        }

        public override void OnEnd()
        {
            // If we are using animation we have to reset rotation values and make agent update rotation.
            if( m_useAnimation )
            {
                m_movementLogic.Value.SetTargetRotation( 0.0f, false );
                m_movementLogic.Value.UpdateRotation = true;
            }
        }
    }
}
