/*
 * Base behavior-tree actions for AI weapon attacks. OnAwake caches the movement and weapon logic
 * and hashes the container and attack-state names. OnStart enables the weapon logic, takes its
 * active weapon as T and clears any pending cancel trigger; OnEnd disables the weapon logic again.
 * Subclasses use the helpers to cancel an attack when the target gets too far early in the
 * animation, and to face the target by steering or by turning the transform directly. The
 * two-parameter form also resolves a character logic, from a shared variable or from the same
 * object.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

using Game.General.Scripts.Player.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Oblelin.Game.AI;
using Oblelin.Engine;


namespace Oblelin.Game.Combat
{
    public abstract class WeaponAttack<T> : Action where T: BaseWeapon
    {
        [SerializeField] protected AttackMode m_attackMode;
        /// <summary>
        /// Hashed in OnAwake into WeaponContainer.
        /// </summary>
        [SerializeField] string m_containerName = "WEAPON_CONTAINER";
        [SerializeField] private SharedTransform m_target;
        [SerializeField] protected bool m_canCancel;
        [SerializeField] protected float m_cancelDistance;
        [SerializeField] protected string m_attackStateName;
        [SerializeField] protected int m_animationLayer;
        /// <summary>
        /// Cancelling is allowed only while the current state's normalized time is below this
        /// value.
        /// </summary>
        [SerializeField] protected float m_cancelMaxNormalizedTime = 0.5f;

        /// <summary>
        /// Stays 0 when no attack state name is set, and then CanContinueAttack does not check
        /// which state is playing.
        /// </summary>
        protected int m_attackStateHash;

        protected Transform Target => m_target.Value;
        protected T Weapon { get; private set; }
        protected int WeaponContainer { get; private set; }
        protected BaseWeaponLogic WeaponLogic { get; private set; }
        protected AIMovementLogic MovementLogic { get; private set; }

        public override void OnAwake()
        {
            base.OnAwake();

            MovementLogic = GetComponent<AIMovementLogic>();
            WeaponLogic = GetComponent<AIWeaponLogic>();
            WeaponContainer = Animator.StringToHash(m_containerName);

            if (m_attackStateName != "")
            {
                m_attackStateHash = Animator.StringToHash(m_attackStateName);
            }
        }
        public override void OnStart()
        {
            base.OnStart();
            WeaponLogic.Enable();
            // The active weapon must be a T; otherwise the cast yields null.
            Weapon = WeaponLogic.ActiveWeapon as T;
            Weapon.Animator.ResetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
        }

        public override void OnEnd()
        {
            base.OnEnd();
            WeaponLogic.Disable();
        }

        /// <summary>
        /// Returns false and fires the cancel trigger only when cancelling is enabled, the target
        /// is beyond the cancel distance, the attack state matches (or none is named), and
        /// normalized time is below the limit. E.g. with distance 5 and limit 0.5, a target 6 away
        /// at time 0.3 cancels, but at time 0.7 it does not.
        /// </summary>
        protected bool CanContinueAttack()
        {
            if (!m_canCancel)
            {
                return true;
            }

            // Compares squared distances, so no square root is needed.
            if (Vector3.SqrMagnitude(transform.position - Target.position) > m_cancelDistance * m_cancelDistance)
            {
                var info = Weapon.Animator.GetCurrentAnimatorStateInfo(m_animationLayer);
                if (m_attackStateHash != 0 && info.shortNameHash != m_attackStateHash)
                {
                    return true;
                }

                if (Weapon.Animator.GetCurrentAnimatorStateInfo(m_animationLayer).normalizedTime < m_cancelMaxNormalizedTime)
                {
                    Weapon.Animator.SetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Steers through the movement logic instead of turning the transform; returns true once
        /// the angle to the XZ direction of the target is within minLookAt degrees.
        /// </summary>
        protected bool RotateToTargetRM(float minLookAt)
        {
            var toTarget = (Target.position - transform.position).XZ().normalized;
            if (Vector3.Angle(transform.forward, toTarget) <= minLookAt)
            {
                return true;
            }
            
            MovementLogic.SetDirection(toTarget);
            return false;
        }

        /// <summary>
        /// Same test, but turns the transform directly at the agent's angular speed per second.
        /// </summary>
        protected bool RotateToTarget(float minLookAt)
        {
            var toTarget = (Target.position - transform.position).XZ().normalized;
            if (Vector3.Angle(transform.forward, toTarget) <= minLookAt)
            {
                return true;
            }
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toTarget), Time.deltaTime * MovementLogic.Agent.angularSpeed);

            return false;
        }

        /// <summary>
        /// Aims at where the target will be after one frame at the given velocity.
        /// </summary>
        protected bool RotateToTargetRMPredict(float minLookAt, Vector3 velocity)
        {
            var toTarget = (Target.position + velocity * Time.deltaTime - transform.position).XZ().normalized;
            if (Vector3.Angle(transform.forward, toTarget) <= minLookAt)
            {
                return true;
            }
            
            MovementLogic.SetDirection(toTarget);
            return false;
        }
    }

    public abstract class WeaponAttack<T, U> : WeaponAttack<T> where T : BaseWeapon where U : BaseCharacterLogic
    {
        [SerializeField] private SharedCharacterLogic m_character;

        protected U Character { get; private set; }

        public override void OnAwake()
        {
            base.OnAwake();

            // A set shared character logic takes precedence and becomes null if it is not a U;
            // otherwise a U component on the same object is used.
            if (m_character.Value != null)
            {
                Character = m_character.Value as U;
            }
            else
            {
                Character = GetComponent<U>();
            }
        }
    }
}
