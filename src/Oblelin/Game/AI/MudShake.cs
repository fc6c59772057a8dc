/*
 * Behavior-tree action for a charger's rolling charge. It turns toward the target, starts a roll
 * and queues a mud shake, then steers the roll until a stop rule fires. After that it feeds empty
 * weapon input until the attack winds down. Around this, the creature is a steering obstacle and
 * ignores m_invulnerableSkillEffects, and OnEnd undoes both.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    public class MudShake : WeaponAttack<ChargerWeapon, ChargerCharacterLogic>
    {
        [SerializeField] float m_minLookAt = 10;
        [SerializeField] float m_shakeDuration = 0.5f;
        [SerializeField] float m_rollDistance = 7;
        [SerializeField] float m_turnSpeed = 30;
        [SerializeField] float m_rollStopDistance = 1f;
        [SerializeField, FlagEnum] StatusEffectType m_invulnerableSkillEffects = StatusEffectType.KNOCKBACK | StatusEffectType.STUN;

        StatusEffectType m_currentIgnoredStatusEffects;
        bool m_attacked;
        bool m_rolling = true;
        Vector3 m_startPosition;
        float m_distance;
        
        static readonly int STOP_ROLL_HASH = Animator.StringToHash("StopRoll");
        static readonly int ROLLING_HASH = Animator.StringToHash("ROLLING");
        public override void OnStart()
        {
            base.OnStart();
            m_attacked = false;
            m_rolling = false;
            m_distance = 0;
            Weapon.Animator.ResetTrigger(STOP_ROLL_HASH);
            MovementLogic.SteeringLogic.SetObstacle(true);
            // The current mask is saved first so OnEnd can restore it exactly, without clearing
            // effects that were already ignored before the skill.
            m_currentIgnoredStatusEffects = Character.Damageable.IgnoredStatusEffects;
            Character.Damageable.IgnoredStatusEffects |= m_invulnerableSkillEffects;
        }
        public override TaskStatus OnUpdate()
        {
            if (Target == null)
            {
                return TaskStatus.Failure;
            }
            else if (!m_attacked)
            {                          
                // The predicted turn, which uses the target's steering velocity, is tried first.
                // The plain turn is used when the target has no SteeringLogic or the predicted
                // call returns false. The roll starts only once one of them returns true.
                if ((SteeringLogic.TryGet(Target, out SteeringLogic steeringLogic) && RotateToTargetRMPredict(m_minLookAt, steeringLogic.Velocity)) || RotateToTargetRM(m_minLookAt))
                {
                    Character.StartRoll();
                    m_rolling = true;
                    m_attacked = true;
                    MovementLogic.UpdateRotation = false;
                    m_startPosition = transform.position;
                    Weapon.EnqueueMudShake(m_shakeDuration);
                    return TaskStatus.Running;
                }
                else
                {
                    return TaskStatus.Running;
                }
            }
                   
            else if (m_rolling)
            {
                Vector3 direction;
                if (SteeringLogic.TryGet(Target, out SteeringLogic steering))
                {
                    // Aims at where the target's velocity puts it one frame ahead, flattened with
                    // XZ.
                    Vector3 targetPos = Target.position + (Vector3)(steering.Velocity * Time.deltaTime) - transform.position;
                    targetPos = targetPos.XZ();
                    direction = targetPos.normalized;
                }
                else
                {
                    Vector3 targetPos = Target.position - transform.position;
                    targetPos = targetPos.XZ();
                    direction = targetPos.normalized;
                }
               
                // Turning is capped at m_turnSpeed degrees per second, so the roll curves instead
                // of snapping onto the target.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * m_turnSpeed);

                // Adds this frame's step and moves the start point forward, so m_distance is the
                // path length; at 0.2 per frame and m_rollDistance 7, the roll stops after 35
                // frames.
                m_distance += Vector3.Distance(m_startPosition, transform.position);
                m_startPosition = transform.position;

                // The probe point lies ahead by the agent radius plus the current steering speed,
                // so the check reaches further at higher speed.
                Vector3 nearZone = transform.position + transform.forward * (MovementLogic.Agent.radius + Unity.Mathematics.math.length(MovementLogic.SteeringLogic.Velocity));

                bool hasCollision = NavMesh.Raycast(transform.position, nearZone, out var hit, NavMesh.AllAreas);


                // The roll stops on any of four conditions: a navmesh edge inside the probe, the
                // target nearer than m_rollStopDistance, the target behind (negative dot product
                // with forward), or the distance limit reached.
                if (hasCollision || Vector3.Distance(transform.position, Target.position) < m_rollStopDistance || Vector3.Dot(direction, transform.forward) < 0 || m_distance >= m_rollDistance)
                {
                    MovementLogic.UpdateRotation = true;
                    m_rolling = false;
                    Weapon.Animator.SetTrigger(STOP_ROLL_HASH);
                    Character.EndRoll();
                }

                WeaponLogic.InputUpdate(new global::Game.Combat.Scripts.Weapons_New.WeaponInputData());

                return TaskStatus.Running;
            }
            else
            {
                // Once the roll is over, the task ends as soon as InputUpdate returns false.
                if (WeaponLogic.InputUpdate(new global::Game.Combat.Scripts.Weapons_New.WeaponInputData()))
                {
                    return TaskStatus.Running;
                }
                else
                {
                    return TaskStatus.Success;
                }
            }
        }
        public override void OnEnd()
        {
            if (m_rolling)
            {
                Character.EndRoll();
            }
            // If the animator is still in roll mode when the task ends, it gets a stop trigger and
            // ROLLING is cleared.
            if (Weapon.Animator.GetBool(ROLLING_HASH))
            {
                Weapon.Animator.SetTrigger(STOP_ROLL_HASH);
                Weapon.Animator.SetBool(ROLLING_HASH, false);
            }
            base.OnEnd();
            MovementLogic.UpdateRotation = true;
            MovementLogic.SteeringLogic.SetObstacle(false);
            Character.Damageable.IgnoredStatusEffects = m_currentIgnoredStatusEffects;
            
        }
        // In case the charge is cancelled.
        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();
            // Fires the shared cancel trigger on the weapon animator.
            Weapon.Animator.SetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
        }
    }
}
