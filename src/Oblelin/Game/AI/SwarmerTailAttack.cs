/*
 * Swarmer tail swipe task, with a Left or Right variant chosen in the inspector. OnStart sets the
 * left-attack animator bool from that choice, stops NavMesh following, marks the swarmer as a
 * steering obstacle and enables rotation updates. Before the swipe, the task fails if the target
 * is farther than m_cancelDistance on the ground plane. Otherwise it turns until within
 * m_minLookAt degrees, then sends a secondary weapon input. Afterwards it holds rotation and feeds
 * empty input until the weapon is done, and OnEnd undoes the obstacle and rotation settings.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Oblelin.Game.Combat;
using UnityEngine;
using WeaponInputData = Game.Combat.Scripts.Weapons_New.WeaponInputData;

namespace Oblelin.Game.AI
{
    [TaskCategory("Creatures/Attack")]
    public class SwarmerTailAttack : WeaponAttack<SwarmerWeapon> 
    {
        public enum TailAttackType
        {
            Left,
            Right,
        }
        
        [SerializeField] private TailAttackType m_atackType;
        /// <summary>
        /// Facing error, in degrees, allowed before the swipe starts: 25 by default.
        /// </summary>
        [SerializeField] private float m_minLookAt = 25f;
        
        private bool m_attacked;

        public override void OnStart()
        {
            base.OnStart();
            MovementLogic.FollowNavmesh = false;
            m_attacked = false;
            // Only Left sets the bool true. It is set here, before OnUpdate sends the secondary
            // input.
            Weapon.Animator.SetBool(AnimationParams.LEFT_ATTACK_HASH, m_atackType == TailAttackType.Left);
            MovementLogic.SteeringLogic.SetObstacle(true);
            MovementLogic.UpdateRotation = true;
        }

        /// <summary>
        /// Yaw-only look rotation toward the target, taken at this body's height. If the rotation
        /// is off by m_minLookAt or more, the movement logic is asked to turn and the angle is
        /// tested again.
        /// </summary>
        private bool RotateTowardTarget()
        {
            Vector3 targetPos = Target.transform.position;
            targetPos.y = transform.position.y;

            Vector3 dir = (targetPos - transform.position).normalized;
            
            Quaternion lookRotation = Quaternion.FromToRotation(Vector3.forward, dir);
         
            if (Quaternion.Angle(transform.rotation, lookRotation) < m_minLookAt)
            {
                return true;
            }

            MovementLogic.SetDirection(dir);
            return Quaternion.Angle(transform.rotation, lookRotation) < m_minLookAt;
        }

        public override TaskStatus OnUpdate()
        {
            if (Target == null)
            {
                return TaskStatus.Success;
            }
            
            if (!m_attacked)
            {
                // Uses the horizontal offset only, so height differences do not count. Example:
                // m_cancelDistance 4 fails at a ground distance over 4, that is a squared value
                // over 16.
                Vector3 targetXZ = (Target.position - transform.position).XZ();
                if (targetXZ.sqrMagnitude > m_cancelDistance * m_cancelDistance)
                {
                    return TaskStatus.Failure;
                }

                if (!RotateTowardTarget())
                {
                    return TaskStatus.Running;
                }
                
                MovementLogic.SetTargetRotation(0, true);
                WeaponLogic.InputUpdate(new WeaponInputData()
                {
                    IsSecondary = true
                });
                m_attacked = true;
                Weapon.SetTarget(Target.GetComponent<Collider>());
                return TaskStatus.Running;
            }

            // Called on each tick during the swipe, and again in OnEnd.
            MovementLogic.SetTargetRotation(0, true);
            // True while the swipe is in progress. False ends the task with Success.
            if (WeaponLogic.InputUpdate(new WeaponInputData()))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            MovementLogic.SetTargetRotation(0, true);
            MovementLogic.UpdateRotation = true;
            MovementLogic.SteeringLogic.SetObstacle(false);
        }
    }
}
