/*
 * Behavior-tree action that plays an idle animation through Animator parameters. OnStart sets the
 * idle type, raises IDLING and lowers IDLE_OVER, can roll a random duration, and can lower the
 * agent's avoidance priority. After the duration IDLING is dropped, and the task succeeds only
 * when IDLE_OVER reads true, which this class sets only on abort. OnEnd restores navmesh following
 * and priority.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    public class PlayIdle : Action
    {
        [SerializeField] SharedInt m_idleType = 1;
        [SerializeField] SharedFloat m_duration = 0f;
        [SerializeField] bool m_infinite;
        [SerializeField] SharedAIMovementLogic m_movementLogic;
        [SerializeField] SharedBool m_randomTime;
        [SerializeField] SharedFloat m_minTime;
        [SerializeField] SharedFloat m_maxTime;
        [SerializeField] int m_priority = 5;
        [SerializeField] bool m_updateAgentPriority;
        [BitMask]
        [SerializeField] CreatureActionType m_action;
        [SerializeField] bool m_updateAction;

        protected Animator m_animator;

        bool m_idling;
        float m_startTime;
        int m_savePriority;
        bool m_saveFollowNavmesh;

        public override void OnAwake()
        {
            m_animator = GetComponent<Animator>();
        }

        public override void OnStart()
        {
            // Saved so OnEnd can put back the following state the creature had before.
            m_saveFollowNavmesh = m_movementLogic.Value.FollowNavmesh;
            m_movementLogic.Value.FollowNavmesh = false;            
            m_animator.SetInteger(AnimationParams.IDLE_TYPE_HASH, m_idleType.Value);
            m_animator.SetBool(AnimationParams.IDLING_HASH, true);
            m_animator.SetBool(AnimationParams.IDLE_OVER_HASH, false);

            // Randomize the duration.
            if(m_randomTime.Value)
            {
                // Writes the rolled value into the shared duration, so other tasks that share that
                // variable see it too.
                m_duration.Value = UnityEngine.Random.Range(m_minTime.Value, m_maxTime.Value);
            }

            m_startTime = Time.time;
            m_idling = true;

            if (m_updateAgentPriority)
            {
                NavMeshAgent agent = m_movementLogic.Value.Agent;                
                m_savePriority = agent.avoidancePriority;
                agent.avoidancePriority = m_priority;
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Infinite mode never clears IDLING, so the animation keeps going until something ends
            // the task.
            if (m_infinite)
            {
                return TaskStatus.Running;
            }

            if (m_idling && (Time.time - m_startTime >= m_duration.Value))
            {
                m_idling = false;
                m_animator.SetBool(AnimationParams.IDLING_HASH, false);
            }

            // Example: a duration of 3 drops IDLING three seconds after start, and the task stays
            // Running until IDLE_OVER becomes true.
            if (m_animator.GetBool(AnimationParams.IDLE_OVER_HASH))
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Running;
            }
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();
            m_animator.SetBool(AnimationParams.IDLING_HASH, false);
            // On abort, both flags are set as if the idle had finished.
            m_animator.SetBool(AnimationParams.IDLE_OVER_HASH, true);
        }

        public override void OnEnd()
        {            
            // Reset the parameters.
            m_animator.SetBool(AnimationParams.IDLING_HASH, false);
            m_movementLogic.Value.FollowNavmesh = m_saveFollowNavmesh;
            if (m_updateAgentPriority)
            {
                m_movementLogic.Value.Agent.avoidancePriority = m_savePriority;
            }

        }
    }
}
