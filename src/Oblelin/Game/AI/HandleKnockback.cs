/*
 * Pushes a character straight away from the point that hit it for the length of a knockback status
 * effect. OnStart picks the hit point, stores the push direction, and turns off NavMesh following
 * and manual input. OnUpdate moves the agent each frame by speed times a curve, sampled at the
 * effect's elapsed fraction. OnEnd clears the backward flag and manual input.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Status Effects")]
    public class HandleKnockback : HandleStatusEffectAction
    {
        [SerializeField] private SharedAIMovementLogic m_movementLogic;
        
        [SerializeField] private float m_speed = 3f;
        [SerializeField]
        private AnimationCurve m_curve = new AnimationCurve
        {
            keys = new Keyframe[]
            {
                new Keyframe(0, 1),
                new Keyframe(1, 1),
            }
        };
        
        private AIMovementLogic m_aiMovementLogic;
        private Vector3 m_dir;

        public override void OnAwake()
        {
            base.OnAwake();
            m_aiMovementLogic = m_movementLogic.Value;
        }

        public override void OnStart()
        {
            base.OnStart();

            // With no current status effect the setup is skipped, and OnUpdate returns Success on
            // its first tick.
            if (!HasStatusEffect())
            {
                return;
            }
            
            m_aiMovementLogic.Run = false;
            
            // Trigger-type effects carry an exact HitPoint. Other effects fall back to the owner's
            // position.
            Vector3 hitPoint = m_statusEffect is TriggerStatusEffect trigger ?
                trigger.HitPoint : m_statusEffect.Owner.Value.transform.position;

            m_aiMovementLogic.FollowNavmesh = false;
            m_dir = (transform.position - hitPoint).XZ().normalized;
            
            m_aiMovementLogic.ManualInput = Vector3.zero;
        }

        public override TaskStatus OnUpdate()
        {
            if (!HasStatusEffect() || m_statusEffect != Character.CurrentStatusEffect)
            {
                return TaskStatus.Success;
            }
            
            // Elapsed fraction from 0 to 1; a LifeTime of 0 maps to 0, which avoids dividing by
            // zero. Example: LifeTime 0.5 and TimeRemain 0.2 give 1 - 0.4 = 0.6.
            float time = m_statusEffect.LifeTime == 0 ? 0 : 1 - Mathf.Clamp01(m_statusEffect.TimeRemain / m_statusEffect.LifeTime);
            // With the default flat curve the step is 3 units per second times deltaTime.
            // NavMeshAgent.Move applies the offset directly, without path planning.
            m_aiMovementLogic.Agent.Move(Time.deltaTime * m_speed * m_curve.Evaluate(time) * m_dir);

            if (m_statusEffect.TimeRemain <= 0f)
            {
                return TaskStatus.Success;
            }
            
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_aiMovementLogic.Backward = false;
            m_aiMovementLogic.ManualInput = Vector3.zero;
        }
    }
}
