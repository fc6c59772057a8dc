/*
 * Behavior-tree task that turns a shell creature toward its target and then runs one primary
 * attack of its ShellWeapon. OnStart takes the creature off navmesh following, marks it as a
 * steering obstacle, turns off neighbour collision and sets the animator's left-attack flag, and
 * OnEnd restores all of these. OnUpdate works in two phases split by m_attacked. First it steers
 * until the facing error is under m_minLookAt and sends a single primary input. After that it
 * sends empty inputs each frame, staying Running while the weapon reports the attack is still
 * going.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [TaskCategory("Creatures/Shell")]
    public class PawAttack : WeaponAttack<ShellWeapon>
    {
        [SerializeField]
        private float m_minLookAt = 5f;

        [SerializeField]
        private AttackType m_chargeType;

        [SerializeField]
        private bool m_rotateWhileAttacking;

        private bool m_attacked;

        public override void OnStart()
        {
            base.OnStart();
            MovementLogic.FollowNavmesh = false;
            m_attacked = false;
            // The bool is true only for AttackType.Left, so choosing Right explicitly writes false
            // and clears a value left from an earlier run.
            Weapon.Animator.SetBool(AnimationParams.LEFT_ATTACK_HASH, m_chargeType == AttackType.Left);
            // Drops a cancel trigger still pending from earlier, so the animator does not consume
            // it against this new attack.
            Weapon.Animator.ResetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
            MovementLogic.SteeringLogic.SetObstacle(true);
            MovementLogic.DisableNeighborCollision = true;
        }

        private bool RotateTowardTarget()
        {
            Vector3 point = Target.transform.position;
            // Flattening the target to the creature's height keeps the rotation a pure yaw.
            point.y = transform.position.y;
            Vector3 direction = (point - transform.position).normalized;
            Quaternion targetRotation = Quaternion.FromToRotation(Vector3.forward, direction);
            // Already facing, e.g. a 3° error against the default 5°, so no steering is requested.
            if (Quaternion.Angle(transform.rotation, targetRotation) < m_minLookAt)
            {
                return true;
            }

            MovementLogic.SetDirection(direction);
            // Checked again after SetDirection; it is true only if that call already turned the
            // transform inside the tolerance this frame.
            return Quaternion.Angle(transform.rotation, targetRotation) < m_minLookAt;
        }

        public override TaskStatus OnUpdate()
        {
            // A lost target ends the task as Success, not Failure.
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
                    // One primary press starts the attack; m_attacked stops it from being sent
                    // again on later frames.
                    WeaponLogic.InputUpdate(new(){IsPrimary = true});
                    m_attacked = true;
                }
                else
                {
                    // Clears manual movement while SetDirection does the turning.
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
                // RotateTowards caps the turn per frame, e.g. an angularSpeed of 120°/s at 0.02 s
                // allows at most 2.4°.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation,
                    MovementLogic.Agent.angularSpeed * Time.deltaTime);
            }

            // An empty input advances the weapon each frame; a true result means the attack is
            // still in progress.
            if (WeaponLogic.InputUpdate(new()))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Undoes every movement override made in OnStart and OnUpdate, so the next task gets
            // normal navmesh movement back.
            MovementLogic.SetTargetRotation(0f, false);
            MovementLogic.ManualInput = Vector3.zero;
            MovementLogic.FollowNavmesh = true;
            MovementLogic.UpdateRotation = true;
            MovementLogic.SteeringLogic.SetObstacle(false);
            MovementLogic.DisableNeighborCollision = false;
        }

        public enum AttackType
        {
            Left,
            Right
        }
    }
}
