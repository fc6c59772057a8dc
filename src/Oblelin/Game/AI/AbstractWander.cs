/*
 * Moves a creature between random navmesh points around a center and radius that subclasses
 * supply, as a behavior-tree movement task. OnStart picks the first waypoint and starts the clock.
 * OnUpdate walks the agent until it is within the stop distance, then waits there for m_waitTime
 * with agent rotation off, then picks a new waypoint. The task fails on a finished path that is
 * partial, invalid or stale, and succeeds once an optional duration runs out. It can also register
 * a patrol action with CombatManager for the length of the run, and clears it again in OnEnd.
 */
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Movement")]
    public abstract class AbstractWander : MovementTask
    {
        [SerializeField] private float m_waitTime = 1f;
        [SerializeField] private BehaviorDesigner.Runtime.SharedBool m_hasDuration;
        [SerializeField] private BehaviorDesigner.Runtime.SharedBool m_randomDuration;
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_duration;
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_minTime;
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_maxTime;
        [SerializeField, BitMask] private CreatureActionType m_patrolAction = CreatureActionType.NONE;
        [SerializeField] private BehaviorDesigner.Runtime.SharedBool m_setPatrolAction;
        
        private const string ATTRACTION_POINT_AREA = "AttractionPoint";
        
        private bool m_arrived;
        private float m_arrivedTime;
        private float m_startTime;

        private int m_areaLayer = 0;

        protected abstract Vector3 WanderCenter { get; }

        protected abstract float WanderRadius { get; }
        
        public override void OnAwake()
        {
            base.OnAwake();
            // Builds an area mask with every bit set except the AttractionPoint area's bit, so
            // SetWayPoint's destination lookups exclude that area. For example, if that area's
            // index were 3, the mask would be all bits but 1 << 3.
            m_areaLayer = ~(1 << NavMesh.GetAreaFromName(ATTRACTION_POINT_AREA));
        }

        public override void OnStart()
        {
            base.OnStart();

            SetWayPoint();
            m_arrived = false;
            // m_startTime is set on every start, so any duration counts from this run.
            m_startTime = Time.time;

            if (m_hasDuration.Value && m_randomDuration.Value)
            {
                // A fresh random length between the min and max times is drawn on each start. It
                // is written back into the shared variable, so other tasks that read m_duration
                // see this run's value.
                m_duration.Value = Random.Range(m_minTime.Value, m_maxTime.Value);
            }

            if (m_setPatrolAction.Value)
            {
                CombatManager.Instance.SetCreatureAction(transform, m_patrolAction);
            }
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            // pathStatus is not final while the path is still being computed, so the path is only
            // judged after pathPending clears.
            if (!m_movementLogic.Agent.pathPending)
            {
                if (m_movementLogic.Agent.pathStatus != NavMeshPathStatus.PathComplete || m_movementLogic.Agent.isPathStale)
                {
                    return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
                }
            }

            // The duration is checked before arrival handling, so it can end the task even in the
            // middle of a wait.
            if (m_hasDuration.Value && Time.time - m_startTime >= m_duration.Value)
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;

            // m_arrived guards this block so the arrival time is stamped only once per waypoint.
            if (m_arrived == false && m_movementLogic.Agent.remainingDistance <= m_stopDistance)
            {
                m_arrived = true;
                m_arrivedTime = Time.time;

                // Only a positive wait turns off navmesh following and agent rotation. With a wait
                // of zero, the check below passes in the same update (0 >= 0), and a new waypoint
                // is picked at once.
                if (m_waitTime > 0)
                {
                    m_movementLogic.FollowNavmesh = false;
                    m_movementLogic.UpdateRotation = false;
                }
            }

            if (m_arrived)
            {
                if (m_waitTime > 0)
                {
                    m_movementLogic.SetTargetRotation();
                }

                // Example: with m_waitTime 1 and arrival at time 10, a new waypoint is chosen on
                // the first update at time 11 or later.
                if (Time.time - m_arrivedTime >= m_waitTime)
                {
                    m_arrived = false;
                    SetWayPoint();
                }
            }

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
        }

        /// <summary>
        /// Turns navmesh following and rotation back on, since arrival may have switched them off.
        /// It then takes a uniform point inside a unit disc, maps its x and y to world x and z, and
        /// scales that by WanderRadius around WanderCenter. Example: center (0,0,0), radius 5 and
        /// disc point (0.2, -0.4) give a target of (1, 0, -2).
        /// </summary>
        private void SetWayPoint()
        {
            m_movementLogic.UpdateRotation = true;
            m_movementLogic.FollowNavmesh = true;
            
            Vector2 circlePoint = Random.insideUnitCircle;
            Vector3 targetPosition = WanderCenter + WanderRadius * new Vector3(circlePoint.x, 0, circlePoint.y);
            m_movementLogic.Agent.SetDestinationOrClosest(targetPosition, m_areaLayer, 1);
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Rotation is restored in case the task ends during a wait. The patrol-action reset
            // uses a null-conditional, so it is skipped rather than throwing when no CombatManager
            // instance exists.
            m_movementLogic.UpdateRotation = true;
            
            if (m_setPatrolAction.Value)
            {
                CombatManager.Instance?.SetCreatureAction(transform, CreatureActionType.NONE);
            }
        }
    }
}
