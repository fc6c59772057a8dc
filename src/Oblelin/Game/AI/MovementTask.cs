/*
 * Base class for navmesh movement actions such as Patrol and Pursue. OnStart swaps the agent's
 * stopping distance for m_stopDistance, turns on navmesh following and rotation, sets run mode and
 * picks RandomOffset. OnEnd and OnConditionalAbort put the stopping distance back and, when
 * m_stopAgentOnEnd is set, stop navmesh following. Subclasses supply OnUpdate, and Patrol adds
 * RandomOffset to its waypoints.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    public abstract class MovementTask : Action
    {
        [SerializeField] protected SharedAIMovementLogic m_aiMovementLogic;
        [SerializeField] protected float m_minDistance = 0.5f;
        [SerializeField] protected float m_stopDistance = 1f;
        [SerializeField] protected SharedFloat m_randomDestinationRadius = 2f;
        [SerializeField] bool m_stopAgentOnEnd = true;
        [SerializeField] protected bool m_randomizeDestination;
        [SerializeField] SharedBool m_run = true;

        protected AIMovementLogic m_movementLogic;
        protected SteeringLogic m_steering;

        /// <summary>
        /// Holds the agent's own stopping distance, saved in OnStart so it can be restored when the
        /// task ends or aborts.
        /// </summary>
        float m_initialStoppingDistance;

        public Vector3 RandomOffset { get; set; }

        public override void OnAwake()
        {
            m_steering = gameObject.GetComponent < SteeringLogic>();
            m_movementLogic = m_aiMovementLogic.Value;
            if(m_movementLogic == null)
            {
                m_movementLogic = GetComponent<AIMovementLogic>();
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            m_initialStoppingDistance = m_movementLogic.Agent.stoppingDistance;
            m_movementLogic.Agent.stoppingDistance = m_stopDistance;
            m_movementLogic.FollowNavmesh = true;
            m_movementLogic.UpdateRotation = true;
            if(m_randomizeDestination)
            {
                // Picks a point inside a circle of the shared radius and lays it on the XZ plane;
                // with radius 2, each axis stays between -2 and 2.
                Vector2 randomPoint = Random.insideUnitCircle * m_randomDestinationRadius.Value;
                RandomOffset = new Vector3(randomPoint.x, 0, randomPoint.y);
            }
            else
            {
                RandomOffset = Vector3.zero;
            }

            m_movementLogic.Run = m_run.Value;
        }

        public override void OnEnd()
        {
            base.OnEnd();            
            m_movementLogic.Agent.stoppingDistance = m_initialStoppingDistance;
            if (m_stopAgentOnEnd)
            {
                m_movementLogic.FollowNavmesh = false;
            }
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();
            // Same restore as OnEnd, so an aborted task does not leave m_stopDistance on the
            // agent.
            m_movementLogic.Agent.stoppingDistance = m_initialStoppingDistance;
            if (m_stopAgentOnEnd)
            {
                m_movementLogic.FollowNavmesh = false;
            }
        }
    }
}
