/*
 * Timed stun that does not depend on a status effect. OnStart resets the clock, fires the Hit
 * trigger when enabled along with the attack-cancel trigger, and freezes movement. OnUpdate adds
 * deltaTime until the shared duration is reached. OnEnd clears the cancel trigger.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class Stun : Action
    {
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_time;
        [SerializeField] private bool m_useHitAnimation = true;
        [SerializeField] private SharedAIMovementLogic m_sharedAIMovementLogic;
        
        private const string STUN_PARAM = "Hit";
        private Animator m_animator;
        private int m_stunTrigger;
        private float m_elapsedTime;
        private AIMovementLogic m_movementLogic;

        public override void OnAwake()
        {
            m_animator = GetComponent<Animator>();
            m_stunTrigger = Animator.StringToHash(STUN_PARAM);
            m_movementLogic = m_sharedAIMovementLogic.Value;
            
            // An unset shared movement logic falls back to this object's AIMovementLogic. Unlike
            // Stop, the shared variable itself is left unset.
            if (m_movementLogic == null)
            {
                m_movementLogic = GetComponent<AIMovementLogic>();
            }
        }

        public override void OnStart()
        {
            // Reset on each start, so a rerun of the task waits the full duration.
            m_elapsedTime = 0f;
            if (m_useHitAnimation)
            {
                m_animator.SetTrigger(m_stunTrigger);
            }
            m_animator.SetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
            m_movementLogic.FollowNavmesh = false;
            m_movementLogic.SetTargetRotation(0f, false);
            m_movementLogic.ManualInput = Vector3.zero;
        }

        public override TaskStatus OnUpdate()
        {
            m_elapsedTime += Time.deltaTime;
            // Example: a duration of 1.5 at 60 frames a second ends after about 90 updates. A
            // duration of 0 or less succeeds on the first update.
            if (m_elapsedTime >= m_time.Value)
            {
                return TaskStatus.Success;
            }
            
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            // Clears the cancel trigger if the animator has not consumed it, so it cannot cancel a
            // later attack.
            m_animator.ResetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
        }
    }
}
