/*
 * Behavior-tree primary attack for a drone. Each update snaps the body's yaw toward the target and
 * points the shoot point at it. When m_useAimPrediction is on and the target has steering logic,
 * it uses a lead point for m_projectileSpeed. On the first update it sends one primary input and
 * starts the projectile charge, then feeds empty input until the weapon reports done. OnEnd stops
 * the charge.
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
	public class DronePrimaryAttack : WeaponAttack<DroneAnomalyWeapon>
	{
		[SerializeField] private SharedCharacterLogic m_character;
		[SerializeField] private float m_projectileSpeed = 10f;
		
		private bool m_attacked;
		private Transform m_shootPoint;
		private DroneAnomalyLogic m_drone;

        [SerializeField]
        protected bool m_useAimPrediction;

        public override void OnAwake()
		{
			base.OnAwake();
			
			m_drone = m_character.Value as DroneAnomalyLogic;
		}

		public override void OnStart()
		{
			base.OnStart();
			m_attacked = false;
			
			// The shoot point is re-read from the weapon's container on every start.
			m_shootPoint = WeaponLogic.Containers[WeaponContainer];
		}

		public override TaskStatus OnUpdate()
		{
			if (Target == null)
			{
				return TaskStatus.Success;
			}

			// Prediction starts from the target's pivot position, not a collider center; without
			// steering logic the task falls back to aiming at the pivot directly.
			if (m_useAimPrediction && SteeringLogic.TryGet(Target, out var steeringLogic))
			{
				var targetPoint = PredictionUtils.GetPredictedPositionNoGravity(
					m_shootPoint.position, Target.position,
					steeringLogic.Velocity, m_projectileSpeed, out var time);

				// The body is set to the flat direction at once, with no turn speed; only the
				// shoot point keeps the vertical aim.
				transform.rotation = Quaternion.LookRotation((targetPoint - transform.position).XZ().normalized);

				var shootDirection = (targetPoint) - m_shootPoint.position;

				m_shootPoint.rotation = Quaternion.LookRotation(shootDirection);
			}
			else
			{
				transform.rotation = Quaternion.LookRotation((Target.position - transform.position).XZ().normalized);

				var shootDirection = (Target.position) - m_shootPoint.position;

				m_shootPoint.rotation = Quaternion.LookRotation(shootDirection);
			}
			
			if (!m_attacked)
			{
				// Set before sending, so the primary input and ChargeProjectile run once per run.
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
