/*
 * Makes a feared character run straight away from the effect's owner until the effect ends or
 * another effect replaces it. OnStart records the owner's position and the flee direction, saves
 * the agent's stopping distance and a speed value, then overrides both. OnUpdate re-aims the agent
 * on every tick. OnEnd writes the saved values back and stops the agent.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Status Effects")]
    public class HandleAnomalyFear : HandleStatusEffectAction
    {
        [SerializeField] private SharedAIMovementLogic m_sharedAIMovementLogic;
        [SerializeField] private float m_fearSpeed;
        private AIMovementLogic m_movementLogic;
        
        private const float AHEAD = 2f;

        private Vector3 m_startPosition;
        private Vector3 m_dir;
        
        private float m_stopDistance;
        private float m_speed;

        public override void OnAwake()
        {
            base.OnAwake();
            m_movementLogic = m_sharedAIMovementLogic.Value;
        }

        public override void OnStart()
        {
            // The base call must run first, because it fills m_statusEffect, which the next line
            // reads.
            base.OnStart();
            Transform trf = m_statusEffect.Owner.Value.transform;
            m_startPosition = trf.position;
            // The direction from the owner's position to this character, passed through XZ(). It
            // stays fixed for the whole effect.
            m_dir = (transform.position - m_startPosition).XZ().normalized;
            
            m_stopDistance = m_movementLogic.Agent.stoppingDistance;
            m_speed = m_movementLogic.AnimationLogic.SpeedMultiplier;
            // A zero stopping distance keeps the agent from halting short of a destination that
            // keeps moving.
            m_movementLogic.Agent.stoppingDistance = 0f;
            m_movementLogic.SpeedMultiplier = m_fearSpeed;
            m_movementLogic.Agent.isStopped = false;
        }

        public override TaskStatus OnUpdate()
        {
            if (m_statusEffect != Character.CurrentStatusEffect)
            {
                return TaskStatus.Success;
            }

            // The goal stays AHEAD units beyond the current distance along the flee line, so the
            // agent never arrives. Example: owner at the origin and character at (3,0,4) give
            // direction (0.6,0,0.8) and distance 5, so the destination is (4.2,0,5.6).
            Vector3 destination = m_startPosition + m_dir * (Vector3.Distance(m_startPosition, transform.position) + AHEAD);
            m_movementLogic.Agent.SetDestination(destination);
            
            if (m_statusEffect.TimeRemain <= 0f)
            {
                return TaskStatus.Success;
            }
            
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_movementLogic.Agent.stoppingDistance = m_stopDistance;
            m_movementLogic.SpeedMultiplier = m_speed;
            // Unity raises an error when isStopped is set on an agent that is not on a NavMesh,
            // hence the guard.
            if (m_movementLogic.Agent.isOnNavMesh)
            {
                m_movementLogic.Agent.isStopped = true;
            }
        }
    }
}
