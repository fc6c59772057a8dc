/*
 * Swarmer bite attack task. The swarmer turns toward its target and sends a primary weapon input
 * once it faces within m_minLookAt degrees. It then holds its rotation until the weapon reports
 * the attack finished. While turning, the task fails if the target is beyond m_maxDistance. From
 * OnStart to OnEnd the swarmer is marked as a steering obstacle and does not follow the NavMesh;
 * OnEnd also hands rotation back.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Oblelin.Game.Combat;
using UnityEngine;
using WeaponInputData = Game.Combat.Scripts.Weapons_New.WeaponInputData;

namespace Oblelin.Game.AI
{
    [TaskCategory("Creatures/Attack")]
    public class SwarmerBiteAttack : WeaponAttack<SwarmerWeapon> 
    {
        [SerializeField] private float m_minLookAt = 5f;
        [SerializeField] private float m_maxDistance = 3f;
        [SerializeField] private bool m_rotateWhileAttacking;

        private bool m_attacked;

        public override void OnStart()
        {
            base.OnStart();
            MovementLogic.FollowNavmesh = false;
            m_attacked = false;
            MovementLogic.SteeringLogic.SetObstacle(true);
        }

        /// <summary>
        /// Builds a yaw-only look rotation from the target's position, taken at this body's height,
        /// and compares it with the current rotation. When the rotation is off by m_minLookAt or
        /// more, it asks the movement logic to face that direction and repeats the comparison.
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
            // A lost target ends this task with Success, not Failure.
            if (Target == null)
            {
                return TaskStatus.Success;
            }
            
            // Before the bite: fire if aligned, fail if the target is too far, otherwise keep
            // turning.
            if (!m_attacked)
            {
                if (RotateTowardTarget())
                {
                    // Rotation updates stay off from here until OnEnd turns them back on.
                    MovementLogic.UpdateRotation = false;
                    MovementLogic.SetTargetRotation(0, true);
                    WeaponLogic.InputUpdate(new WeaponInputData
                    {
                        IsPrimary = true,
                    });
                    m_attacked = true;
                    // The weapon is given the target's collider after the input has been sent.
                    Weapon.SetTarget(Target.GetComponent<Collider>());
                }
                else if (Vector3.SqrMagnitude(transform.position - Target.position) > m_maxDistance * m_maxDistance)
                {
                    // Squared distances avoid a square root: with m_maxDistance 3 the limit is 9.
                    // The distance is measured in full 3D, height included.
                    return TaskStatus.Failure;
                }
                return TaskStatus.Running;
            }

            MovementLogic.SetTargetRotation(0, true);
            // An empty input advances the attack; true means it is still running.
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
