/*
 * Attack action for the worm that aims at a target point each update. Once facing that point it
 * fires a single time. It picks the secondary attack with a chance that grows after each primary
 * shot and resets when the secondary is used. While the weapon animator's shoot flag is off, it
 * keeps turning and tilts the shooting point toward the aim point. The task runs while the
 * weapon's empty input update returns true.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New;
using Oblelin.Engine;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    public class WormAttack : WeaponAttack<WormAnomalyWeapon, WormAnomalyLogic>
    {
        [SerializeField]
        private float m_minLookAt = 2f;
        [SerializeField]
        private float m_projectileSpeed = 18f;
        [SerializeField]
        private SharedFloat m_probabilityA = 0.38f;
        [SerializeField]
        private SharedFloat m_probabilityB = 0.23f;
        [SerializeField]
        private SharedInt m_failureTime = 0;
        [SerializeField]
        private float m_shootMinDistance = 3f;

        private bool m_attacked;
        private Collider m_targetCollider;

        public override void OnStart()
        {
            base.OnStart();
            m_attacked = false;

            if(Target != null)
            {
                // The collider is cached once per run, and OnUpdate uses the center of its bounds
                // as the base aim point.
                m_targetCollider = Target.GetComponent<Collider>();
            }
        }

        private bool Rotate(Vector3 targetPos)
        {
            var dir = Vector3Extensions.XZ(targetPos - transform.position).normalized;
            var angle = Vector3.Angle(transform.forward, dir);

            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * MovementLogic.Agent.angularSpeed);

            if (angle <= m_minLookAt)
            {
                return true;
            }

            return false;
        }

        public override TaskStatus OnUpdate()
        {
            if (Target == null)
            {
                return TaskStatus.Failure;
            }

            var bounds = m_targetCollider.bounds;

            var targetPoint = bounds.center;
            if (SteeringLogic.TryGet(Target, out var targetSteering))
            {
                // When the target has steering data, its velocity is used to lead the shot for the
                // given projectile speed, ignoring gravity.
                targetPoint = PredictionUtils.GetPredictedPositionNoGravity(Character.ShootingPoint.position, targetPoint, targetSteering.Velocity, m_projectileSpeed, out var flyTime);
            }

            var dirToTarget = Vector3Extensions.XZ(targetPoint - transform.position);
            var distToTarget = dirToTarget.magnitude;
            // Aim points closer than the minimum horizontal distance are pushed out along the same
            // heading. For example, a point 1 unit away becomes one 3 units away with the default.
            // The result lies at the worm's own height.
            if (distToTarget < m_shootMinDistance)
            {
                targetPoint = transform.position + dirToTarget / distToTarget * m_shootMinDistance;
            }

            if (!m_attacked)
            {
                if(!Rotate(targetPoint))
                {
                    return TaskStatus.Running;
                }

                // Example with the defaults: with no earlier primary shots the secondary chance is
                // 0.38. After two primary shots it is 0.38 + 0.23 × 2 = 0.84, and from three on it
                // reaches 1, so the secondary always fires. The counter is a shared variable, so
                // it carries over between runs.
                if (Random.Range(0f, 1f) <= m_probabilityA.Value + m_probabilityB.Value * m_failureTime.Value)
                {
                    WeaponLogic.InputUpdate(new WeaponInputData()
                    {
                        IsSecondary = true
                    });
                    m_failureTime.Value = 0;
                }
                else
                {
                    WeaponLogic.InputUpdate(new WeaponInputData()
                    {
                        IsPrimary = true
                    });
                    m_failureTime.Value++;
                }

                m_attacked = true;
            }


            if (!Weapon.Animator.GetBool(AnimationParams.IS_SHOOT_HASH))
            {
                Rotate(targetPoint);

                var shootPointRight = Character.ShootingPoint.parent.forward;
                var shootDir = (targetPoint - Character.ShootingPoint.position).normalized;
                // The heading comes from the parent's forward, but the vertical part is copied
                // from the aim direction. The shooting point therefore pitches toward the target
                // without taking on its own yaw.
                shootPointRight.y = shootDir.y;
                Character.ShootingPoint.forward = shootPointRight;

            }

            if (WeaponLogic.InputUpdate(new WeaponInputData()))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }
    }
}
