/*
 * Action that holds the creature still for a fixed or random time. OnAwake resolves the movement
 * logic. OnStart picks the duration, turns off navmesh following and marks the creature as an
 * obstacle, and can also drop avoidance and neighbor collisions. OnUpdate pins the rotation target
 * and compares elapsed time. OnEnd undoes the obstacle flag and the optional collision changes,
 * and pausing moves the start time forward by the paused span.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat;

namespace Oblelin.Game.AI
{
    [TaskCategory("Creatures")]
    public class Wait : Action
    {
        [SerializeField]
        private SharedFloat m_waitTime = 1.0f;
        [SerializeField]
        private SharedBool m_randomWait = false;
        [SerializeField]
        private SharedFloat m_randomWaitMin = 1.0f;
        [SerializeField]
        private SharedFloat m_randomWaitMax = 1.0f;

        [SerializeField]
        private SharedAIMovementLogic m_sharedAIMovementLogic;
        [SerializeField]
        private bool m_disableCollisions;

        private float m_waitDuration;
        private float m_startTime;
        private float m_pauseTime;

        private AIMovementLogic m_movementLogic;

        public override void OnAwake()
        {
            // The shared variable takes precedence; a component on the same GameObject is used
            // only when the shared value is unset.
            m_movementLogic = m_sharedAIMovementLogic.Value;
            if (m_movementLogic == null)
            {
                m_movementLogic = GetComponent<AIMovementLogic>();
            }
        }

        public override void OnStart()
        {
            m_startTime = Time.time;
            if (m_randomWait.Value)
            {
                // Float Random.Range includes both ends, so equal bounds (1 and 1 by default) give
                // exactly that value.
                m_waitDuration = Random.Range(m_randomWaitMin.Value, m_randomWaitMax.Value);
            }
            else
            {
                m_waitDuration = m_waitTime.Value;
            }

            m_movementLogic.FollowNavmesh = false;
            m_movementLogic.SteeringLogic.SetObstacle(true);
            if(m_disableCollisions)
            {
                m_movementLogic.Agent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance;
                m_movementLogic.DisableNeighborCollision = true;
            }
        }

        // Called when the task is over. Restore obstacle and collision settings
        public override void OnEnd()
        {
            base.OnEnd();
            m_movementLogic.SteeringLogic.SetObstacle(false);
            if (m_disableCollisions)
            {
                m_movementLogic.DisableNeighborCollision = false;
                m_movementLogic.Agent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.HighQualityObstacleAvoidance;
            }
        }

        // Returns success once the wait duration has elapsed
        public override TaskStatus OnUpdate()
        {
            m_movementLogic.SetTargetRotation(0, true);
            // With a start at 10 and a duration of 1.5, updates return Success only once Time.time
            // exceeds 11.5; at exactly 11.5 the task still runs.
            if (m_startTime + m_waitDuration < Time.time)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        // Pause time while task is paused
        public override void OnPause(bool paused)
        {
            if (paused)
            {
                m_pauseTime = Time.time;
            }
            else
            {
                // Example: paused at t = 3 and resumed at t = 5, the start time moves 2 seconds
                // later, so the pause does not count toward the wait.
                m_startTime += (Time.time - m_pauseTime);
            }
        }

        public override void OnReset()
        {
            // Restores the inspector defaults of a 1-second wait with no randomness. The movement
            // reference and the collision flag are left as they are.
            m_waitTime = 1;
            m_randomWait = false;
            m_randomWaitMin = 1;
            m_randomWaitMax = 1;
        }
    }
}
