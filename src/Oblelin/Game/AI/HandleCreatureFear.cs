/*
 * Fear action for characters with root-motion movement: the character flees along the line from
 * the effect's owner through its own position until the effect expires or is replaced. OnAwake
 * casts the shared movement logic and its animation logic to the root-motion types. OnStart zeroes
 * the stopping distance and switches on running, rotation updates, NavMesh following and the
 * in-place-turn block. OnEnd restores only the stopping distance and re-allows in-place turns;
 * Run, UpdateRotation and FollowNavmesh keep the values set here.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Status Effects")]
    public class HandleCreatureFear : HandleStatusEffectAction
    {
        [SerializeField] private SharedAIMovementLogic m_movementLogic;

        private RootMotionAIMovementLogic m_rmMovementLogic;
        private RootMotionAIAnimationLogic m_animationLogic;
        
        private const float AHEAD = 2f;

        private Vector3 m_startPosition;
        private Vector3 m_dir;
        
        private float m_stopDistance;

        public override void OnAwake()
        {
            base.OnAwake();
            // The shared value must be a RootMotionAIMovementLogic whose animation logic is a
            // RootMotionAIAnimationLogic. With any other type these casts give null.
            m_rmMovementLogic = m_movementLogic.Value as RootMotionAIMovementLogic;
            m_animationLogic = m_rmMovementLogic.AnimationLogic as RootMotionAIAnimationLogic;
        }

        public override void OnStart()
        {
            // The base call sets m_statusEffect before the owner is read below.
            base.OnStart();
            Transform trf = m_statusEffect.Owner.Value.transform;
            m_startPosition = trf.position;

            m_dir = (transform.position - m_startPosition).XZ().normalized;

            
            m_stopDistance = m_rmMovementLogic.Agent.stoppingDistance;
            m_rmMovementLogic.Agent.stoppingDistance = 0f;
            m_rmMovementLogic.Run = true;
            m_rmMovementLogic.UpdateRotation = true;
            m_rmMovementLogic.FollowNavmesh = true;
            m_animationLogic.DisableInPlaceTurn = true;
        }

        public override TaskStatus OnUpdate()
        {
            // A different current effect means this one was replaced, so the task ends at once.
            if (m_statusEffect != Character.CurrentStatusEffect)
            {
                return TaskStatus.Success;
            }

            // The destination is recomputed on each tick as AHEAD (2) units beyond the current
            // distance from the owner. It moves outward with the character, so the agent keeps
            // running.
            Vector3 destination = m_startPosition + m_dir * (Vector3.Distance(m_startPosition, transform.position) + AHEAD);

            m_rmMovementLogic.Agent.SetDestination(destination);
            
            if (m_statusEffect.TimeRemain <= 0f)
            {
                return TaskStatus.Success;
            }
            
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_rmMovementLogic.Agent.stoppingDistance = m_stopDistance;
            m_animationLogic.DisableInPlaceTurn = false;
        }
    }
}
