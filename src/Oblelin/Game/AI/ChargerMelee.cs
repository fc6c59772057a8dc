/*
 * Runs the charger's melee swing as a behavior-tree task, choosing a left or right swing through
 * an animator bool from m_chargeType. OnStart turns off navmesh following, sets obstacle mode, and
 * sets whether root motion moves the creature. Each update first turns toward the target until it
 * faces within m_minLookAt degrees, then sends the secondary weapon input once and freezes agent
 * rotation. After that it ticks the weapon with empty input and can keep turning while the weapon
 * allows it. It succeeds when the weapon stops and fails when CanContinueAttack is false.
 */
namespace Oblelin.Game.AI
{
    using UnityEngine;
    using Combat;
    using global::Game.Combat.Scripts.Weapons_New;

    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Creatures/Attack")]
    public class ChargerMelee : WeaponAttack<ChargerWeapon>
    {
        public enum ChargeType
        {
            Left,
            Right,
        }
        
        [SerializeField] private float m_minLookAt = 5f;
        [SerializeField] private ChargeType m_chargeType;
        [SerializeField] private bool m_rotateWhileAttacking;
        [SerializeField] private bool m_applyRootMotion = true;

        private bool m_attacked;
        
        public override void OnStart()
        {
            base.OnStart();
            MovementLogic.FollowNavmesh = false;
            m_attacked = false;
            Weapon.Animator.SetBool(AnimationParams.LEFT_ATTACK_HASH, m_chargeType == ChargeType.Left);
            Weapon.Animator.ResetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
            MovementLogic.SteeringLogic.SetObstacle(true);

            MovementLogic.UpdatePosition = m_applyRootMotion;
        }
        
        /// <summary>
        /// Works from the flattened direction to the target. If the facing is already within
        /// m_minLookAt, it returns true without steering. Otherwise the direction goes to
        /// SetDirection and the angle is tested again.
        /// </summary>
        private bool RotateTowardTarget()
        {
            Vector3 targetVector = Target.transform.position;
            targetVector.y = transform.position.y;
            Vector3 dirVector = (targetVector - transform.position).normalized;
            Quaternion newRot = Quaternion.FromToRotation(Vector3.forward, dirVector);
            
            if (Quaternion.Angle(transform.rotation, newRot) < m_minLookAt)
            {
                return true;
            }
            
            MovementLogic.SetDirection(dirVector);
            return Quaternion.Angle(transform.rotation, newRot) < m_minLookAt;
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if (Target == null)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }
            
            if (!CanContinueAttack())
            {
                // The secondary trigger is reset on failure, so a set but unconsumed trigger does
                // not start a swing after the task ends.
                Weapon.Animator.ResetTrigger(AnimationParams.SECONDARY_ATTACK_HASH);
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }
            
            // Aiming
            if (!m_attacked)
            {
                if (RotateTowardTarget())
                {
                    MovementLogic.UpdateRotation = false;
                    MovementLogic.SetTargetRotation();
                    WeaponLogic.InputUpdate(new WeaponInputData
                    {
                        IsSecondary = true
                    });
                    m_attacked = true;
                }

                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
            }
            
            MovementLogic.SetTargetRotation();
            // Turning during the swing needs both the per-task flag and the weapon's RotateMelee.
            // It is capped by the agent's angular speed. Example: 180 degrees per second at 30 fps
            // gives at most 6 degrees per frame.
            if (m_rotateWhileAttacking && Weapon.RotateMelee)
            {
                Vector3 targetVector = Target.position;
                targetVector.y = transform.position.y;
                Vector3 dirVector = (targetVector - transform.position).normalized;
                Quaternion newRot = Quaternion.FromToRotation(Vector3.forward, dirVector);

                transform.rotation = Quaternion.RotateTowards(transform.rotation,
                    newRot,
                    MovementLogic.Agent.angularSpeed * Time.deltaTime);
            }
            
            if (WeaponLogic.InputUpdate(default))
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
            }

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }
        
        public override void OnEnd()
        {
            base.OnEnd();

            // Undoes OnStart's setup whichever status ended the task, including giving position
            // control back after root motion.
            MovementLogic.SetTargetRotation(0f, false);
            MovementLogic.FollowNavmesh = true;
            MovementLogic.UpdateRotation = true;
            MovementLogic.SteeringLogic.SetObstacle(false);
            MovementLogic.UpdatePosition = true;
        }
    }
}
