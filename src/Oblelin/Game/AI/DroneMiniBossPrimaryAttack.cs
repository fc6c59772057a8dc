/*
 * Behavior-tree primary attack for a drone mini-boss. Each update predicts where the target's
 * collider center will be for the given bullet velocity. It can turn the body toward that point,
 * and it aims the shoot point there unless the weapon's primary shot is active. On the first
 * update it sends one primary input and starts the drone's projectile charge; afterwards it feeds
 * empty input until the weapon reports done. OnEnd always stops the charge, whether the task
 * finished or was interrupted.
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
	public class DroneMiniBossPrimaryAttack : WeaponAttack<DroneAnomalyWeapon>
	{
		[SerializeField] private SharedCharacterLogic m_character;

		[SerializeField] private float m_heightOffset = 1f;
		[SerializeField] private float m_rotationSpeed = 500f;
		[SerializeField] private bool m_rotate;
		[SerializeField] private float m_bulletVelocity = 18f;
		
		private bool m_attacked;
		private Transform m_shootPoint;
		private DroneAnomalyLogic m_drone;
		private SteeringLogic m_targetSteeringLogic;
		private Collider m_targetCollider;

		public override void OnAwake()
		{
			base.OnAwake();
			
			// The shared character is cast to DroneAnomalyLogic; OnEnd and the first update call
			// into it.
			m_drone = m_character.Value as DroneAnomalyLogic;
		}

		public override void OnStart()
		{
			base.OnStart();
			m_attacked = false;
			
			m_shootPoint = WeaponLogic.Containers[WeaponContainer];

			// The target's steering logic is looked up once per run; OnUpdate reads its collider
			// and velocity on every frame.
			m_targetSteeringLogic = SteeringLogic.Get(Target);
		}

		public override TaskStatus OnUpdate()
		{
			if (Target == null)
			{
				return TaskStatus.Success;
			}

			var targetPoint = m_targetSteeringLogic.Collider.bounds.center;
			// Leads the shot from the shoot point using the target's current velocity and
			// m_bulletVelocity, with no gravity drop.
			targetPoint = PredictionUtils.GetPredictedPositionNoGravity(m_shootPoint.position, targetPoint, m_targetSteeringLogic.Velocity, 
				m_bulletVelocity, out var time);

			if (m_rotate)
			{
				// Flattened to the horizontal plane so the body only turns around the vertical
				// axis, at m_rotationSpeed degrees per second.
				var dir = (targetPoint - transform.position).XZ();

				var toRotation = Quaternion.LookRotation(dir);

				transform.rotation = Quaternion.RotateTowards(transform.rotation, toRotation, Time.deltaTime * m_rotationSpeed);
			}
			
			if (!Weapon.PrimaryShot) // Don't rotate shoot point if rotation is still active
			{
				var shootDirection = (targetPoint) - m_shootPoint.position;

				m_shootPoint.rotation = Quaternion.LookRotation(shootDirection);
			}

			if (!m_attacked)
			{
				// Set before the input is sent, so the attack input and the charge start happen
				// exactly once per run.
				m_attacked = true;
				WeaponLogic.InputUpdate(new WeaponInputData()
				{
					IsPrimary = true,
				});
				
				m_drone.ChargeProjectile();
				
				return TaskStatus.Running;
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
			
			m_drone.StopChargeProjectile();
		}
	}
}
