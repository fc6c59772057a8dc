/*
 * Drives a navmesh agent around a circle of m_radius centered where the task started, moving its
 * destination along the circle every tick. The angle is fed to Mathf.Cos and Mathf.Sin, so it is
 * in radians and m_circleSpeed is radians per second: at 1.6, one loop takes about 3.9 seconds.
 * Each point is snapped to the navmesh within SAMPLE_MAX_DIST when possible. OnUpdate only ever
 * returns Running, so the task runs until something else ends it.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    public class RunInCircle : MovementTask
    {
        [SerializeField] private float m_radius = 5f;
        [SerializeField] private float m_circleSpeed = 1.6f;
        [SerializeField] private bool m_randomDirection = true;

        private Vector3 m_startPos = default;
        private Vector3 m_target = default;
        private float m_angle = 0;

        /// <summary>
        /// +1 or -1; chosen at random in OnStart when m_randomDirection is set, otherwise it keeps
        /// its value, 1 by default.
        /// </summary>
        private float m_direction = 1;
        private bool m_reachedStartPoint = false;

        private const float SAMPLE_MAX_DIST = 2;
        private const float DEBUG_SPHERE_RADIUS = 0.25f;
        private const float MIN_DIST = 1;

        public override void OnStart()
        {
            base.OnStart();

            m_startPos = transform.position;
            m_angle = 0;
            m_reachedStartPoint = false;
            // The first point is at angle 0, m_radius units along +X from the start.
            m_target = m_startPos + new Vector3( Mathf.Cos( 0 ), 0f, Mathf.Sin( 0 ) ) * m_radius;
            if( NavMesh.SamplePosition( m_target, out var hit, SAMPLE_MAX_DIST, NavMesh.AllAreas ) )
            {
                m_target = hit.position;
            }
            m_movementLogic.Agent.SetDestinationOrClosest( m_target, MIN_DIST );
            if( m_randomDirection )
            {
                m_direction = Random.Range( 0, 2 ) == 0 ? 1 : -1;
            }
        }

        public override TaskStatus OnUpdate()
        {
            if( !m_reachedStartPoint && Vector3.SqrMagnitude( transform.position - m_target ) >= MIN_DIST )
            {
                m_reachedStartPoint = true;
            }

            m_angle += Time.deltaTime * m_circleSpeed * m_direction;
            if( m_angle >= 360 )
            {
                m_angle -= 360;
            }

            m_target = m_startPos + new Vector3( Mathf.Cos( m_angle ), 0, Mathf.Sin( m_angle ) ) * m_radius;
            if( NavMesh.SamplePosition( m_target, out var hit, SAMPLE_MAX_DIST, NavMesh.AllAreas ) )
            {
                m_target = hit.position;
            }
            m_movementLogic.Agent.SetDestinationOrClosest( m_target, MIN_DIST );

            return TaskStatus.Running;
        }

        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            // Marks the current destination point in the editor.
            Gizmos.DrawSphere( m_target, DEBUG_SPHERE_RADIUS );
        }
    }
}
