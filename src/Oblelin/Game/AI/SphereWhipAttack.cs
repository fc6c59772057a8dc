/*
 * Runs a sphere anomaly's whip attack as a behavior-tree task. It first turns the body toward the
 * target, then sends one primary weapon input. It keeps aiming during the early part of the attack
 * animation and starts three effects, each once, when their animator flags turn on. If
 * CanContinueAttack fails, it disables the weapon, cancels the anomaly's attack and waits for the
 * attack-over flag before reporting Failure. Otherwise it succeeds when the weapon stops reporting
 * progress. The NavMesh agent is stopped and its rotation taken over while the task runs.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Oblelin.Game.Combat;
using UnityEngine;
using UnityEngine.AI;
using WeaponInputData = Game.Combat.Scripts.Weapons_New.WeaponInputData;

namespace Oblelin.Game.AI
{
    [TaskCategory("Sphere Anomaly")]
    public class SphereWhipAttack : WeaponAttack<SphereAnomalyWeapon> 
    {
        [SerializeField] private SharedCharacterLogic m_character;
        [SerializeField] private float m_rotationSpeed = 720f;
        [SerializeField] private float m_minRotation = 5f;
        /// <summary>
        /// Fraction of the attack state's normalized time during which aiming continues after the
        /// input.
        /// </summary>
        [SerializeField, Range(0, 1)] private float m_rotationTime = 0.3f;

        private SphereAnomalyLogic m_sphereAnomaly;
        private static readonly int ATTACK_CURRENT_VFX_HASH = Animator.StringToHash("ATTACK_CURRENT_VFX");
        private static readonly int WHIP_TRAIL_VFX_HASH = Animator.StringToHash("WHIP_TRAIL_VFX");
        private static readonly int GROUND_HIT_VFX_HASH = Animator.StringToHash("GROUND_HIT_VFX");

        /// <summary>
        /// m_attacked means the primary input has been sent. m_canceled means the cancel steps are
        /// done and the task is waiting for the animation to finish.
        /// </summary>
        private bool m_attacked;
        private bool m_canceled;
        /// <summary>
        /// Each *Displayed flag lets its effect start only once per attack, even while its animator
        /// bool stays true.
        /// </summary>
        private bool m_attackCurrentVfxDisplayed;
        private bool m_whipTrailVfxDisplayed;
        private bool m_groundHitVfxDisplayed;
        
        private NavMeshAgent m_agent;

        public override void OnAwake()
        {
            base.OnAwake();
            // An unset shared character falls back to the SphereAnomalyLogic on this object.
            if (m_character.Value == null)
            {
                m_sphereAnomaly = GetComponent<SphereAnomalyLogic>();
            }
            else
            {
                m_sphereAnomaly = m_character.Value as SphereAnomalyLogic;
            }
            m_agent = MovementLogic.Agent;
        }

        /// <summary>
        /// Turns at most m_rotationSpeed degrees per second toward the target and reports whether
        /// the remaining angle is within m_minRotation. When the target has SteeringLogic, it aims
        /// ahead by one frame of that velocity. Example: 720 degrees per second at 60 frames gives
        /// 12 degrees a frame, so a 90 degree turn needs 8 frames to get within 5.
        /// </summary>
        private bool AimAtTarget()
        {
            Vector3 targetPos = Target.position;

            if (SteeringLogic.TryGet(Target, out SteeringLogic steering))
            {
                targetPos += (Vector3)(steering.Velocity * Time.deltaTime);
            }
            
            Quaternion lookRotation = Quaternion.LookRotation((targetPos - transform.position).XZ().normalized);
            
            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, Time.deltaTime * m_rotationSpeed);
            return Quaternion.Angle(transform.rotation, lookRotation) <= m_minRotation;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Clears a cancel trigger still pending, such as one set by the status-effect tasks,
            // so it does not act on this attack.
            Weapon.Animator.ResetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
            
            m_attackCurrentVfxDisplayed = false;
            // Flags left from a previous attack are reset; otherwise their effects would start at
            // once.
            m_sphereAnomaly.Animator.SetBool(ATTACK_CURRENT_VFX_HASH, false);
            m_whipTrailVfxDisplayed = false;
            m_sphereAnomaly.Animator.SetBool(WHIP_TRAIL_VFX_HASH, false);
            m_groundHitVfxDisplayed = false;
            m_sphereAnomaly.Animator.SetBool(GROUND_HIT_VFX_HASH, false);
            
            m_attacked = false;
            m_canceled = false;
            // Stopping the agent and disabling its rotation lets AimAtTarget set
            // transform.rotation without the agent overriding it.
            m_agent.isStopped = true;
            m_agent.updateRotation = false;

            m_sphereAnomaly.PlayAttackSFX();
        }

        public override TaskStatus OnUpdate()
        {
            // Losing the target fails the task at any stage.
            if (Target == null)
            {
                return TaskStatus.Failure;
            }

            if (!m_attacked)
            {
                // Nothing is sent to the weapon until aiming is within m_minRotation.
                if (!AimAtTarget())
                {
                    return TaskStatus.Running;
                }
                
                m_attacked = true;
                WeaponLogic.InputUpdate(new WeaponInputData
                {
                    IsPrimary = true,
                });
                return TaskStatus.Running;
            }
            
            var stateInfo = Weapon.Animator.GetCurrentAnimatorStateInfo(0);
            // Tracking continues only while the attack state is in its first m_rotationTime of
            // normalized time, which is 30% by default.
            if (stateInfo.shortNameHash == m_attackStateHash && stateInfo.normalizedTime < m_rotationTime)
            {
                AimAtTarget();
            }
            
            // After a cancel the task keeps running until the animator reports the attack over,
            // then fails.
            if (m_canceled)
            {
                if (!Weapon.Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH))
                {
                    return TaskStatus.Running;
                }
                return TaskStatus.Failure;
            }
            
            // This check is reached only when not yet canceled, so the cancel steps run once.
            if (!CanContinueAttack())
            {
                m_canceled = true;
                Weapon.Disable();
                m_sphereAnomaly.CancelAttack();
                return TaskStatus.Running;
            }

            if (!m_attackCurrentVfxDisplayed && m_sphereAnomaly.Animator.GetBool(ATTACK_CURRENT_VFX_HASH))
            {
                m_sphereAnomaly.DisplayAttackCurrent();
                m_attackCurrentVfxDisplayed = true;
            }
            
            if (!m_whipTrailVfxDisplayed && m_sphereAnomaly.Animator.GetBool(WHIP_TRAIL_VFX_HASH))
            {
                m_sphereAnomaly.DisplayWhipTrail();
                m_whipTrailVfxDisplayed = true;
            }
            
            if (!m_groundHitVfxDisplayed && m_sphereAnomaly.Animator.GetBool(GROUND_HIT_VFX_HASH))
            {
                m_sphereAnomaly.DisplayGroundHit();
                m_groundHitVfxDisplayed = true;
            }

            // True while the weapon's attack is still going. False ends the task with Success.
            if (WeaponLogic.InputUpdate( WeaponInputData.EMPTY))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();

            // updateRotation is restored only on a NavMesh; the agent itself stays stopped here.
            if (m_agent.isOnNavMesh)
            {
                m_agent.updateRotation = true;
            }
        }
    }
}
