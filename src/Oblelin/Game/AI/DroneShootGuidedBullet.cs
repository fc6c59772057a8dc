/*
 * Behavior-tree task that turns the drone toward its target, starts a charged aim ray, fires the
 * weapon's secondary input once and then keeps updating the weapon until it reports it is done.
 * OnStart takes rotation away from the movement logic and stops the agent. OnUpdate first rotates
 * in place, then triggers the attack and enters a preparation phase: the drone backs off if the
 * target is too close, keeps facing it and remeasures the aim line. When the animator raises the
 * shoot flag, the charge ray stops and only the shoot pitch keeps updating. OnEnd gives rotation
 * back and stops a charge that is still running.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.Serialization;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.RandomUtils;
using Oblelin.Engine;
using Oblelin.Game.AI;
using Oblelin.Game.Combat;

namespace Oblelin.Game.AI
{
    [TaskCategory("Drone Anomaly")]
    public class DroneShootGuidedBullet : WeaponAttack<DroneAnomalyWeapon>
    {
        /// <summary>
        /// Radius around the target inside which SafeMove pushes the drone out until it is this far
        /// away.
        /// </summary>
        [SerializeField]
        private float m_playerSafeDistance = 4f;
        [SerializeField]
        private float m_rotationSpeed = 360f;
        /// <summary>
        /// Angle in degrees under which AimAtTarget counts the drone as facing the target, so the
        /// attack may begin.
        /// </summary>
        [SerializeField]
        private float m_minRotation = 5f;
        /// <summary>
        /// Longest aim ray, and also the aim-line length used when the ray hits nothing.
        /// </summary>
        [SerializeField]
        private float m_maxDistance = 50f;
        [SerializeField]
        private Vector3 m_aimOffset = new Vector3(0, 0.5f, 0);

        /// <summary>
        /// If its value is unset, OnAwake falls back to the AIMovementLogic on this object.
        /// </summary>
        [SerializeField]
        private SharedAIMovementLogic m_sharedMovementLogic;

        Transform m_shootPoint;
        bool m_attacked;
        DroneAnomalyLogic m_droneLogic;
        /// <summary>
        /// Stays true from the attack start until the animator reports the shoot state, and while
        /// it is true the drone keeps tracking the target.
        /// </summary>
        bool m_prepareRay = true;
        LayerMask m_aimMask;
        Vector3 m_aimPoint;
        AIMovementLogic m_movementLogic;

        public override void OnAwake()
        {
            base.OnAwake();
            m_droneLogic = GetComponent<DroneAnomalyLogic>();
            m_aimMask = m_droneLogic.Config.SettingsConfig.DamageLayerMask;

            if (m_sharedMovementLogic.Value == null)
                m_movementLogic = GetComponent<AIMovementLogic>();
            else
                m_movementLogic = m_sharedMovementLogic.Value;
        }

        public override void OnStart()
        {
            base.OnStart();
            m_attacked = false;
            m_prepareRay = true;
            m_shootPoint = WeaponLogic.Containers[WeaponContainer];
            // This task drives rotation, so rotation updates are switched off in both places.
            // Position updates stay on so SafeMove can still move the agent.
            m_movementLogic.UpdateRotation = false;
            m_movementLogic.Agent.updateRotation = false;
            m_movementLogic.Agent.updatePosition = true;
            m_movementLogic.Agent.isStopped = true;
            Weapon.Animator.SetBool(AnimationParams.ROTATE_HASH, true);
        }

        /// <summary>
        /// Turns on the horizontal plane only, by at most m_rotationSpeed * deltaTime degrees per
        /// frame. For example, at 360 deg/s and 60 fps it turns 6 degrees a frame, so a 90 degree
        /// turn takes about 15 frames.
        /// </summary>
        bool AimAtTarget()
        {
            Quaternion rotation = Quaternion.LookRotation((Target.position - transform.position).XZ().normalized);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.deltaTime * m_rotationSpeed);
            return Quaternion.Angle(transform.rotation, rotation) <= m_minRotation;
        }

        /// <summary>
        /// Sets the aim-line length to the distance of the first non-trigger hit on the damage mask
        /// along the shoot point's forward, or to m_maxDistance when nothing is hit.
        /// </summary>
        void SetAimLineDistance()
        {
            if (Physics.Raycast(new Ray(m_shootPoint.position, m_shootPoint.forward), out RaycastHit hit, m_maxDistance, m_aimMask, QueryTriggerInteraction.Ignore))
            {
                m_droneLogic.SetAimDistance(hit.distance);
            }
            else
            {
                m_droneLogic.SetAimDistance(m_maxDistance);
            }
        }

        /// <summary>
        /// The heading comes from the drone body and only the vertical part comes from the aim
        /// direction, so the shoot point pitches toward the aim point but never yaws away from the
        /// body.
        /// </summary>
        void SetShootDir()
        {
            var dir = (m_aimPoint - m_shootPoint.transform.position).normalized;

            var overRotationDir = transform.forward;
            overRotationDir.y = dir.y;

            m_shootPoint.rotation = Quaternion.LookRotation(overRotationDir);
        }

        /// <summary>
        /// For example, at distance 1 with a safe distance of 4, the destination is 3 units further
        /// along the away direction. Outside the radius the agent is stopped.
        /// </summary>
        void SafeMove()
        {
            var offset = transform.position - Target.position;
            var distance = offset.magnitude;
            if (distance < m_playerSafeDistance)
            {
                offset /= distance;
                m_movementLogic.Agent.isStopped = false;
                m_movementLogic.Agent.destination = transform.position + offset * (m_playerSafeDistance - distance);
            }
            else
            {
                m_movementLogic.Agent.isStopped = true;
            }
        }

        public override TaskStatus OnUpdate()
        {
            // A lost target ends the task with success, not failure.
            if (Target == null)
                return TaskStatus.Success;

            if (!m_attacked)
            {
                if (!AimAtTarget())
                    return TaskStatus.Running;

                m_aimPoint = Target.position + m_aimOffset;
                SetShootDir();
                // The shoot direction is set before the charge ray starts and before the aim line
                // is measured, so the first measurement already uses the aimed direction.
                m_droneLogic.StartChargeRay();
                SetAimLineDistance();
                m_attacked = true;

                Weapon.Target = Target;
                // The secondary input is sent only once, guarded by m_attacked. Later frames pass
                // WeaponInputData.EMPTY.
                WeaponLogic.InputUpdate(new WeaponInputData() { IsSecondary = true });
                SafeMove();
                return TaskStatus.Running;
            }

            if (m_prepareRay)
            {
                SafeMove();
                m_aimPoint = Target.position + m_aimOffset;
                SetShootDir();

                // While the animator's rotate flag is set, the drone snaps straight to the target
                // instead of turning at m_rotationSpeed.
                if (Weapon.Animator.GetBool(AnimationParams.ROTATE_HASH))
                {
                    transform.rotation = Quaternion.LookRotation((Target.position - transform.position).XZ().normalized);
                }

                SetAimLineDistance();
                // The shoot flag ends preparation: the charge ray stops and the agent halts, so
                // SafeMove and target tracking no longer run.
                if (Weapon.Animator.GetBool(AnimationParams.IS_SHOOT_HASH))
                {
                    m_droneLogic.StopChargeRay();
                    m_prepareRay = false;
                    m_movementLogic.Agent.isStopped = true;
                }
            }
            else
            {
                // m_aimPoint is no longer refreshed here, so the pitch keeps following the point
                // fixed on the last preparation frame.
                SetShootDir();
            }

            return WeaponLogic.InputUpdate(WeaponInputData.EMPTY) ? TaskStatus.Running : TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Stops the charge only when the attack began but the shoot flag never came, for
            // example when the task was interrupted during preparation.
            if (m_attacked && m_prepareRay)
            {
                m_droneLogic.StopChargeRay();
                m_prepareRay = false;
            }
            m_movementLogic.UpdateRotation = true;
            m_movementLogic.Agent.updatePosition = true;
            m_movementLogic.Agent.updateRotation = true;
            m_movementLogic.Agent.isStopped = true;
        }
    }
}
