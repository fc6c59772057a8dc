/*
 * Movement action that walks a creature along a PatrolPath's waypoints. The path comes from the
 * shared variable or, when that is empty, from a PatrolPath on a parent. OnStart targets the
 * waypoint after the nearest one. OnUpdate moves through the list, optionally idling at each
 * point, and either wraps around when looping or succeeds at the last waypoint.
 */
using UnityEngine;
using UnityEngine.Rendering;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Movement")]
    public class Patrol : MovementTask
    {
        [SerializeField] SharedPatrolPath m_patrolPath;
        [SerializeField] float m_wayPointIdleTime;
        [SerializeField] bool m_loop;

        int m_targetIndex;
        Vector3[] m_waypoints;
        float m_idleTime;
        bool m_idle;

        public override void OnAwake()
        {
            base.OnAwake();
            if(m_patrolPath.Value == null)
            {
                m_patrolPath.Value = gameObject.GetComponentInParent<PatrolPath>();
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            float minDistance = Mathf.Infinity;
            m_waypoints = m_patrolPath.Value.Waypoints;
            m_targetIndex = 0;

            for (int i = 0; i < m_waypoints.Length; i++)
            {
                // Find the closest waypoint from our current position
                float distance = (transform.position - m_waypoints[i]).sqrMagnitude;
                if(distance < minDistance)
                {
                    minDistance = distance;
                    m_targetIndex = i;                    
                }
            }

            // If the patrol is not looped set the next point as the target.
            if (!m_loop)
            {
                // Example with 4 waypoints: nearest index 1 gives 2, while nearest 3 gives 4,
                // which is clamped back to 3.
                m_targetIndex++;

                if(m_targetIndex >= m_waypoints.Length - 1)
                {
                    m_targetIndex = m_waypoints.Length - 1;
                }
            }
            else
            {
                // Looping wraps around instead: nearest 3 of 4 gives 0.
                m_targetIndex = (m_targetIndex + 1) % m_waypoints.Length;
            }
            m_idle = false;
            m_idleTime = 0;
            // This first destination has no RandomOffset; OnUpdate adds it from the next frame on.
            m_movementLogic.Agent.SetDestinationOrClosest(m_waypoints[m_targetIndex], 1f);
        }

        public override TaskStatus OnUpdate()
        {
            Vector3 waypoint = m_waypoints[m_targetIndex] + RandomOffset;
            // Arrival compares squared distances, so an m_stopDistance of 1 means within one unit
            // of the offset waypoint.
            if ((transform.position - waypoint).sqrMagnitude < m_stopDistance*m_stopDistance)
            {
                if (m_wayPointIdleTime > 0)
                {
                    if (!m_idle)
                    {
                        m_idle = true;
                        // Arrival time; the index advances only after m_wayPointIdleTime seconds
                        // have passed since then.
                        m_idleTime = Time.time;
                    }
                    else if ((Time.time - m_idleTime) >= m_wayPointIdleTime)
                    {
                        m_idle = false;
                        // After idling, a non-looped patrol finishes once the last waypoint is reached.
                        if (!m_loop && m_targetIndex + 1 >= m_waypoints.Length)
                        {
                            return TaskStatus.Success;
                        }
                        m_targetIndex = (m_targetIndex + 1) % m_waypoints.Length;
                    }
                }
                else
                {
                    // Requires at least 2 points, so reaching the last one means that we have finished.
                    if (!m_loop && m_targetIndex + 1 >= m_waypoints.Length)
                    {
                        return TaskStatus.Success;
                    }
                    m_targetIndex = (m_targetIndex + 1) % m_waypoints.Length;
                }
                
            }

            // The destination is re-sent every frame, including while idling at a waypoint.
            m_movementLogic.Agent.SetDestinationOrClosest(this.m_waypoints[m_targetIndex] + RandomOffset, 1f);

            return TaskStatus.Running;
        }
    }
}
