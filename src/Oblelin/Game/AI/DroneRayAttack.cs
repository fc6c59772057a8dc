/*
 * Behavior-tree ray attack for a drone. It stops the agent, turns at a fixed speed until the
 * target is within m_minRotation degrees, then starts charging the ray, sends one secondary input,
 * and sets the aim line length. During the prepare phase the body keeps snapping toward the target
 * while the animator's rotate flag is set, and the aim line is updated each frame. Once the
 * animator's shoot flag is set, the charge stops and the direction freezes. The task runs while
 * the weapon reports true for empty input, and OnEnd stops the charge.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat;
using Oblelin.Engine;
using WeaponInputData = Game.Combat.Scripts.Weapons_New.WeaponInputData;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[TaskCategory("Drone Anomaly")]
	public class DroneRayAttack : WeaponAttack<DroneAnomalyWeapon>
	{
		[SerializeField] private float m_rotationSpeed = 360f;
		[SerializeField] private float m_minRotation = 5f;
		[SerializeField] private float m_maxDistance = 50f;

		private Transform m_shootPoint;
		private bool m_attacked;
		private bool m_prepareRay = true;

		private DroneAnomalyLogic m_droneLogic;
		private LayerMask m_aimMask;

		public override void OnAwake()
		{
			base.OnAwake();
			
			m_droneLogic = GetComponent<DroneAnomalyLogic>();
			// The aim line is cast against the drone's damage layer mask from its config.
			m_aimMask = m_droneLogic.Config.SettingsConfig.DamageLayerMask;
		}

		public override void OnStart()
		{
			base.OnStart();
			m_attacked = false;
			m_prepareRay = true;

			m_shootPoint = WeaponLogic.Containers[WeaponContainer];
			
			// The agent is stopped for the whole attack; this task never restarts it.
			GetComponent<AIMovementLogic>().Agent.isStopped = true;
			Weapon.Animator.SetBool(AnimationParams.ROTATE_HASH, true);
		}

		/// <summary>
		/// Turns the flat facing toward the target's pivot at m_rotationSpeed degrees per second
		/// and reports whether the remaining angle is at most m_minRotation.
		/// </summary>
		private bool AimAtTarget()
		{
			var targetRotation = Quaternion.LookRotation((Target.position - transform.position).XZ().normalized);
				
			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * m_rotationSpeed);
			
			return Quaternion.Angle(transform.rotation, targetRotation) <= m_minRotation;
		}

		/// <summary>
		/// The aim line ends at the first non-trigger hit straight ahead of the body, or at
		/// m_maxDistance (50 by default) when nothing is hit.
		/// </summary>
		private void SetAimLineDistance()
		{
			var ray = new Ray(m_shootPoint.position, transform.forward);
			if (Physics.Raycast(ray, out var hit, m_maxDistance, m_aimMask, QueryTriggerInteraction.Ignore))
			{
				m_droneLogic.SetAimDistance(hit.distance);
			}
			else
			{
				m_droneLogic.SetAimDistance(m_maxDistance);
			}
		}

		public override TaskStatus OnUpdate()
		{
			if (Target == null)
			{
				return TaskStatus.Success;
			}

			// The shoot point only copies the body's horizontal facing, so the ray has no vertical
			// aim.
			m_shootPoint.forward = transform.forward; // rotate the shoot point by Y
			
			if (!m_attacked)
			{
				if (!AimAtTarget())
				{
					// A frame that is not yet aimed turns twice, so the body can turn up to 2 ×
					// m_rotationSpeed × deltaTime degrees in that frame.
					AimAtTarget();
					return TaskStatus.Running;
				}

				m_droneLogic.StartChargeRay();
				SetAimLineDistance();

				m_attacked = true;
				
				WeaponLogic.InputUpdate(new WeaponInputData() { IsSecondary = true});
				
				return TaskStatus.Running;
			}

			// The prepare phase follows the animator: the body tracks the target only while ROTATE
			// is true, and IS_SHOOT ends the phase so the ray direction stays fixed while firing.
			if (m_prepareRay)
			{
				if (Weapon.Animator.GetBool(AnimationParams.ROTATE_HASH))
				{
					transform.rotation = Quaternion.LookRotation((Target.position - transform.position).XZ().normalized);
				}
				
				SetAimLineDistance();

				if (Weapon.Animator.GetBool(AnimationParams.IS_SHOOT_HASH))
				{
					m_droneLogic.StopChargeRay();
					m_prepareRay = false;
				}
			}

			// The task stays Running while the weapon keeps reporting true for empty input.
			if (WeaponLogic.InputUpdate(WeaponInputData.EMPTY))
			{
				return TaskStatus.Running;
			}

			return TaskStatus.Success;
		}

		public override void OnEnd()
		{
			base.OnEnd();
			// Also runs when the charge was already stopped in OnUpdate, so an interrupted attack
			// does not leave the charge running.
			m_droneLogic.StopChargeRay();
		}
	}
}
