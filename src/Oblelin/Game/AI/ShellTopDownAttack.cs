/*
 * Behavior-tree task in which a shell creature turns to its target and performs the ShellWeapon's
 * secondary attack. OnStart takes the creature off navmesh following, makes it a steering obstacle
 * and turns off neighbour collision, and OnEnd puts these back. OnUpdate first steers until the
 * facing error is under m_minLookAt and then sends one secondary input. After that it sends empty
 * inputs each frame, optionally turning toward the target, and succeeds when the weapon reports
 * the attack finished. A missing target ends with Success; failing CanContinueAttack ends with
 * Failure.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Oblelin.Game.Character;
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class ShellTopDownAttack : WeaponAttack<ShellWeapon>
    {
        [SerializeField]
        private float m_minLookAt = 5f;

        [SerializeField]
        private bool m_rotateWhileAttacking;

        private bool m_attacked;

        public override void OnStart()
        {
            base.OnStart();
            MovementLogic.FollowNavmesh = false;
            m_attacked = false;
            // Clears a leftover cancel trigger so it cannot abort the new attack.
            Weapon.Animator.ResetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
            MovementLogic.SteeringLogic.SetObstacle(true);
            MovementLogic.DisableNeighborCollision = true;
        }

        /// <summary>
        /// rotate the entity toward the target
        /// </summary>
        private bool RotateTowardTarget()
        {
            Vector3 point = Target.transform.position;
            // The target is flattened to the creature's height so only yaw matters.
            point.y = transform.position.y;
            Vector3 direction = (point - transform.position).normalized;
            Quaternion targetRotation = Quaternion.FromToRotation(Vector3.forward, direction);
            // Already within tolerance, e.g. 4° against 5°, so no steering request is made.
            if (Quaternion.Angle(transform.rotation, targetRotation) < m_minLookAt)
            {
                return true;
            }

            MovementLogic.SetDirection(direction);
            // True only if SetDirection already turned the transform inside the tolerance within
            // this call.
            return Quaternion.Angle(transform.rotation, targetRotation) < m_minLookAt;
        }

        /// <summary>
        /// rotate to target and do the attack
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            // check if player is dead or out of shoot range
            // if we check that here, we dont need to re-re-check that in BehaviorTree
            if (Target == null)
            {
                return TaskStatus.Success;
            }

            if (!CanContinueAttack())
            {
                return TaskStatus.Failure;
            }

            if (!m_attacked)
            {
                if (RotateTowardTarget())
                {
                    MovementLogic.UpdateRotation = false;
                    MovementLogic.SetTargetRotation(0f, true);
                    // A single secondary press; m_attacked keeps it from repeating.
                    WeaponLogic.InputUpdate(new(){IsSecondary = true});
                    m_attacked = true;
                }
                else
                {
                    // Manual movement input is zeroed while turning toward the target.
                    MovementLogic.ManualInput = Vector3.zero;
                }
                return TaskStatus.Running;
            }

            MovementLogic.SetTargetRotation(0f, true);
            if (m_rotateWhileAttacking)
            {
                Vector3 point = Target.position;
                point.y = transform.position.y;
                Quaternion targetRotation =
                    Quaternion.FromToRotation(Vector3.forward, (point - transform.position).normalized);
                // The per-frame turn is limited to angularSpeed × deltaTime, e.g. 120°/s × 0.02 s
                // = 2.4°.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation,
                    MovementLogic.Agent.angularSpeed * Time.deltaTime);
            }

            // True while the weapon still has the attack running.
            if (WeaponLogic.InputUpdate(new()))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Restores every movement setting changed in OnStart and OnUpdate.
            MovementLogic.SetTargetRotation(0f, false);
            MovementLogic.ManualInput = Vector3.zero;
            MovementLogic.FollowNavmesh = true;
            MovementLogic.UpdateRotation = true;
            MovementLogic.SteeringLogic.SetObstacle(false);
            MovementLogic.DisableNeighborCollision = false;
        }
    }
}
