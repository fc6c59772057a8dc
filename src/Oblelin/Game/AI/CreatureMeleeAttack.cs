/*
 * Behavior-tree melee attack for a creature: the task turns the creature to face its target, sends
 * one attack input to the weapon, and then feeds empty input each frame until the weapon reports
 * it is done. It fails as soon as the target is out of range and succeeds if the target is gone.
 * Navmesh following is switched off in OnStart and back on in OnEnd, so the creature stands still
 * during the swing.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat;
using Oblelin.Game.Character;
using UnityEngine;
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI
{
	[TaskCategory("Creatures/Attack")]
	public class CreatureMeleeAttack : WeaponAttack<CreatureMeleeWeapon>
	{
		public enum AttackType
		{
			Primary,
			Secondary
		}
		
		[SerializeField]
		private float m_minRotation = 3.0f;
		
		[SerializeField]
		private float m_minLookAt = 10;
		
		[SerializeField]
		private SharedFloat m_range = 3;
		
		[SerializeField] private AttackType m_attackType;
		
		private const float MIN_LOOK_AT = 2f;

		private bool m_attacked;

		public override void OnStart()
		{
			base.OnStart();
			m_attacked = false;
			MovementLogic.FollowNavmesh = false;
		}

		/// <summary>
		/// Does not rotate the transform itself: it hands the flat direction to
		/// MovementLogic.SetDirection and only reports whether the current yaw is within
		/// m_minLookAt of the goal. The goal yaw is offset by m_minRotation degrees. DeltaAngle
		/// wraps, so yaws of 350 and 5 count as 15 degrees apart.
		/// </summary>
		private bool RotateTowardTarget()
		{
			var dir = Target.transform.position;
			dir.y = transform.position.y;
			dir = (dir - transform.position).normalized;
			
			var targetRotation = Quaternion.Euler(0, m_minRotation, 0) * Quaternion.FromToRotation(Vector3.forward, dir);

			MovementLogic.SetDirection(dir);
			
			return Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, targetRotation.eulerAngles.y)) < m_minLookAt;
		}
		
		public override TaskStatus OnUpdate()
		{
			if (Target == null)
			{
				return TaskStatus.Success;
			}

			// Compares squared distances to avoid a square root; a range of 3 is tested as a
			// squared distance of 9.
			if ((transform.position - Target.position).sqrMagnitude >= m_range.Value * m_range.Value)
			{
				return TaskStatus.Failure;
			}

			if (!m_attacked)
			{
				// Until the facing check passes, the task keeps running and no input is sent.
				if (!RotateTowardTarget())
				{
					return TaskStatus.Running;
				}

				WeaponLogic.InputUpdate(new WeaponInputData()
				{
					IsPrimary = m_attackType == AttackType.Primary,
					IsSecondary = m_attackType == AttackType.Secondary,
				});
				m_attacked = true;
				// The weapon target is set from the target's collider after the attack input has
				// been sent.
				Weapon.SetTarget(Target.GetComponent<Collider>());
				return TaskStatus.Running;
			}
			
			// After the single attack input, empty input keeps the weapon updating; the task stays
			// Running while InputUpdate returns true.
			if (WeaponLogic.InputUpdate(new WeaponInputData()))
			{
				return TaskStatus.Running;
			}

			return TaskStatus.Success;
		}

		public override void OnEnd()
		{
			base.OnEnd();

			MovementLogic.FollowNavmesh = true;
		}
	}
}
