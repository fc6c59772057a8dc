/*
 * Generic behavior-tree base for a creature's ranged attack; subclasses supply the weapon type and
 * the Shot flag. OnAwake resolves the spawn point, the detection range and the movement logic.
 * OnStart resets the per-run state. On the first update the creature either turns toward the
 * target or fails if it is not already facing it; it may check line of sight, aims, and sends one
 * attack input. Later updates keep re-aiming and optionally turning, feed empty input until the
 * weapon reports done, and in spread mode fire further primary shots across an arc around the
 * first aim point.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Combat;
using UnityEngine;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
	public abstract class CreatureShootAttack<T, U> : WeaponAttack<T, U>
		where T : BaseWeapon
		where U : AICharacterLogic
	{
		public const float SPHERE_CAST_RADIUS = 0.125f;
		
		private const int WEAPON_INDEX = 0;

		[SerializeField] private SharedAIMovementLogic m_sharedMovementLogic;
		[SerializeField] private float m_fov = 90;
		[SerializeField] private float m_shootSpeed = 1f;
		[SerializeField] private float m_minRotation = 10f;
		[SerializeField] private float m_minLookAt = 5f;
		[SerializeField] private bool m_rotateWhileShooting;
		[SerializeField] private LayerMask m_raycastMask;
		[SerializeField] private LayerMask m_confusionMask;

		[SerializeField] private int m_spreadCount = 1;
		[SerializeField] private bool m_spread;
		[SerializeField] private float m_spreadAngle = 45;

		[SerializeField] private SharedFloat m_raycastDistance = 0;

		[SerializeField] private bool m_rotateBody;
		[SerializeField] private bool m_rotateWhilePrepare;

		[SerializeField] private float m_rotateMaxTime;

		[SerializeField] private float m_bulletVelocity = 10;
		[SerializeField] private bool m_useAimPrediction;

		private float m_angleStep;
		
		private bool m_attacked;
		private int m_shotCount;
		private Vector3 m_centerPoint;
		/// <summary>
		/// ID of container for attack
		/// </summary>
		private int m_weaponContainer;
		
		/// <summary>
		/// One instance is reused for every sphere cast; RaycastToTarget clears it before each
		/// cast.
		/// </summary>
		private NonAllocRaycast m_nonAllocRaycast = new NonAllocRaycast(32);
		private AIMovementLogic m_movementLogic;

		private bool m_rotate;

		protected abstract bool Shot { get; }
		protected float MinRotation => m_minRotation;
		protected float MinLookAt => m_minLookAt;
		/// <summary>
		/// A confused character casts against m_confusionMask instead of m_raycastMask, which
		/// changes what counts as a clear line to the target.
		/// </summary>
		protected LayerMask TargetLayerMask => Character.Confused ? m_confusionMask : m_raycastMask;
		protected Transform SpawnPoint { get; private set; }
		protected Collider TargetCollider { get; private set; }
		protected float TargetDetectionRange { get; private set; }

		public override void OnAwake()
		{
			base.OnAwake();

			// Needs the weapon logic from the base OnAwake, so it must come after that call.
			SpawnPoint = WeaponLogic.Containers[WeaponContainer];

			var combatSettings = GetComponent<CreatureCharacterLogic>().CombatSettings;
			// A shared distance of zero means "not set", and the creature's aggro range is used as
			// the sight distance instead.
			if (m_raycastDistance.Value == 0)
			{
				TargetDetectionRange = combatSettings.AggroRange;
			}
			else
			{
				TargetDetectionRange = m_raycastDistance.Value;
			}

			// Prefers the movement logic shared through the tree and falls back to the component
			// on this object.
			if (m_sharedMovementLogic.Value == null)
			{
				m_movementLogic = GetComponent<AIMovementLogic>();
			}
			else
			{
				m_movementLogic = m_sharedMovementLogic.Value;
			}
		}

		public override void OnStart()
		{
			base.OnStart();

			// Clears any aim left on the spawn point by AimAtTarget or AimAtAngle in an earlier
			// run.
			SpawnPoint.localRotation = Quaternion.identity;
			// Read once per run; if the target has no collider, OnUpdate returns Success right
			// away.
			TargetCollider = Target.GetComponent<Collider>();
			Weapon.Animator.SetFloat(AnimationParams.SHOOT_MULTIPLIER_HASH, m_shootSpeed);
			m_attacked = false;
			m_movementLogic.UpdateRotation = true;
			MovementLogic.SteeringLogic.SetObstacle(true);

			if (m_spread)
			{
				// Spreads m_spreadCount shots evenly over m_spreadAngle: 45 degrees and 4 shots
				// give a step of 15. Max keeps a count of 1 from dividing by zero.
				m_angleStep = m_spreadAngle / Mathf.Max(m_spreadCount - 1, 1);
				m_shotCount = 0;
			}
		}

		public override TaskStatus OnUpdate()
		{
			base.OnUpdate();
			
			if (Target == null || TargetCollider == null)
			{
				return TaskStatus.Success;
			}

			// Aims at the collider's center, so the shot height follows the body and not the
			// pivot.
			Vector3 targetPoint = TargetCollider.bounds.center;

			// Prediction only replaces x and z; the height stays at the collider center.
			if (m_useAimPrediction && SteeringLogic.TryGet(Target, out var steeringLogic))
			{
				var predictedPoint = PredictionUtils.GetPredictedPositionNoGravity(SpawnPoint.position, Target.position, steeringLogic.Velocity, m_bulletVelocity, out var time);
				targetPoint.x = predictedPoint.x;
				targetPoint.z = predictedPoint.z;
			}

			if (!m_attacked)
			{
				// Turning is handled here only when the movement logic is neither following the
				// navmesh nor driven by manual input; the choice is kept for the whole run.
				m_rotate = !m_movementLogic.FollowNavmesh && m_movementLogic.ManualInput.sqrMagnitude == 0;
				var dir = targetPoint - transform.position;
				dir.y = 0;
				dir.Normalize();

				if (m_rotate)
				{
					if (!RotateTowardTarget(dir, false))
					{
						return TaskStatus.Running;
					}

					// With turn animations, the movement logic stops updating rotation itself and
					// gets SetTargetRotation(0, true); OnEnd reverts this with
					// SetTargetRotation(0, false) and UpdateRotation = true.
					if (m_movementLogic.AnimationLogic.HasTurnAnimations)
					{
						m_movementLogic.UpdateRotation = false;
						m_movementLogic.SetTargetRotation(0, true);
					}

					// Fixes the center of the spread arc at the point seen on the frame the attack
					// starts.
					m_centerPoint = targetPoint;
				}
				else
				{
					// When it may not turn, the creature only attacks if the target is already
					// within MinRotation degrees of its forward direction; otherwise the task
					// fails.
					var monsterDir = transform.forward;
					if (Vector3.Angle(dir, monsterDir) > MinRotation)
					{
						return TaskStatus.Failure;
					}

					m_centerPoint = targetPoint;
				}
					
				// With m_rotateWhilePrepare set, both the line-of-sight check and the initial aim
				// are skipped, and aiming begins on the next update.
				if (!m_rotateWhilePrepare)
				{
					// Line of sight is tested against the collider center, not the predicted
					// point.
					if (!RaycastToTarget(TargetCollider.bounds.center))
					{
						return TaskStatus.Failure;
					}
					
					if (m_spread)
					{
						AimAtAngle();
					}
					else
					{
						AimAtTarget(targetPoint);
					}
				}
				
				// The only input that carries attack flags for this run; m_attackMode comes from
				// the base task.
				WeaponLogic.InputUpdate(new WeaponInputData()
				{
					IsPrimary = m_attackMode == AttackMode.Primary,
					IsSecondary = m_attackMode == AttackMode.Secondary,
					IsSkillExecute = m_attackMode == AttackMode.Skill,
				});
				m_attacked = true;
				return TaskStatus.Running;
			}

			// Re-aims on every later update, so the spawn point tracks the target or the current
			// spread angle while the weapon plays out.
			if (m_spread)
			{
				AimAtAngle();
			}
			else
			{
				AimAtTarget(targetPoint);
			}

			// Turning while shooting also needs the turn mode chosen on the first update. With
			// m_rotateMaxTime above zero, turning only happens while the attack state on
			// m_animationLayer has a normalized time at or below it; 0.5 means the first half of
			// the clip. Otherwise it turns while Shot is false.
			if (m_rotateWhileShooting && m_rotate)
			{
				if (m_rotateMaxTime > 0)
				{
					var stateInfo = Weapon.Animator.GetCurrentAnimatorStateInfo(m_animationLayer);
					if (stateInfo.shortNameHash == m_attackStateHash && stateInfo.normalizedTime <= m_rotateMaxTime)
					{
						var dir = (targetPoint - transform.position).XZ();
						RotateTowardTarget(dir.normalized, true);
					}
				}
				else if(Shot == false)
				{
					var dir = (targetPoint - transform.position).XZ();
					RotateTowardTarget(dir.normalized, true);
				}
			}

			if (m_rotate)
			{
				m_movementLogic.SetTargetRotation(0, true);
			}

			// The task stays Running while the weapon keeps reporting true for empty input.
			if (WeaponLogic.InputUpdate(WeaponInputData.EMPTY))
			{
				return TaskStatus.Running;
			}

			// Each finished shot advances the spread counter. Follow-up shots always use the
			// primary input, whatever m_attackMode is. With 4 shots, three more are fired after
			// the first.
			if (m_spread)
			{
				m_shotCount ++;
				if (m_shotCount < m_spreadCount)
				{
					WeaponLogic.InputUpdate(new WeaponInputData() { IsPrimary = true });
					return TaskStatus.Running;
				}
			}

			return TaskStatus.Success;
		}

		public override void OnEnd()
		{
			base.OnEnd();
			MovementLogic.SteeringLogic.SetObstacle(false);

			// Rotation control is only given back when the same conditions that enable turning in
			// OnUpdate hold at the time the task ends.
			if (!m_movementLogic.FollowNavmesh)
			{
				if (m_movementLogic.ManualInput.sqrMagnitude == 0)
				{
					m_movementLogic.SetTargetRotation(0, false);
					m_movementLogic.UpdateRotation = true;
				}
			}
		}

		/// <summary>
		/// Has two ways to turn. With turn animations and manual false, it returns true at once if
		/// the body is already within m_minLookAt. Otherwise it passes the direction to
		/// SetDirection and reports the angle after that call. In every other case it rotates the
		/// transform directly at the agent's angular speed in degrees per second; 120 at 60 fps is
		/// about 2 degrees a frame. It then compares yaw only.
		/// </summary>
		protected bool RotateTowardTarget(Vector3 targetDir, bool manual)
		{
			if (!manual && m_movementLogic.AnimationLogic.HasTurnAnimations)
			{
				var targetRotation = Quaternion.FromToRotation(Vector3.forward, targetDir);
				if (Quaternion.Angle(transform.rotation, targetRotation) < m_minLookAt)
				{
					return true;
				}
				
				m_movementLogic.SetDirection(targetDir);
				
				return Quaternion.Angle(transform.rotation, targetRotation) < m_minLookAt;
			}

			var targetRotationSlerp = Quaternion.FromToRotation(Vector3.forward, targetDir);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotationSlerp,
				MovementLogic.Agent.angularSpeed * Time.deltaTime);
				
			return Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, targetRotationSlerp.eulerAngles.y)) < MinLookAt;
		}

		/// <summary>
		/// Sphere-casts a 0.125 radius from the spawn point toward the point, up to
		/// TargetDetectionRange, on TargetLayerMask. After Sort, the first hit that is not the
		/// creature's own collider decides the result: true only if it is the target collider. No
		/// hits means false.
		/// </summary>
		protected bool RaycastToTarget(Vector3 targetPoint)
		{
			var ray = new Ray(SpawnPoint.position, (targetPoint - SpawnPoint.position).normalized);
			m_nonAllocRaycast.Clear();
			m_nonAllocRaycast.SphereCast(SpawnPoint.position, (targetPoint - SpawnPoint.position).normalized, 
				SPHERE_CAST_RADIUS, 
				TargetDetectionRange, TargetLayerMask);
			if (m_nonAllocRaycast.NotEmpty)
			{
				m_nonAllocRaycast.Sort();
				var rayCastResult = m_nonAllocRaycast.Results;
				for (var i = 0; i < m_nonAllocRaycast.Count; i++)
				{
					if (rayCastResult[i].Collider.transform == transform)
					{
						continue;
					}

					if (rayCastResult[i].Collider == TargetCollider)
					{
						return true;
					}

					return false;
				}
			}

			return false;
		}

		private void AimAtTarget(Vector3 targetPoint)
		{
			var dirToTarget = (targetPoint - SpawnPoint.position).normalized;

			// Body turning disables the movement logic's rotation update and turns the transform
			// on the flat plane at the agent's angular speed.
			if (m_rotateBody)
			{
				m_movementLogic.UpdateRotation = false;
				var dirFlat = dirToTarget; dirFlat.y = 0;
				var targetRotation = Quaternion.FromToRotation(Vector3.forward, dirFlat);

				transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation,
					MovementLogic.Agent.angularSpeed * Time.deltaTime);
			}

			// With m_fov 90 the limit is 45 degrees; a target 70 degrees to the right is aimed 45
			// degrees right of forward instead.
			var angle = Vector3.SignedAngle(transform.forward, dirToTarget, Vector3.up);
			
			// Clamp the angle to the maximum shooting angle
			if (Mathf.Abs(angle) > m_fov * 0.5f)
			{
				// Set the direction vector so that the turret is looking as far as it can in the 
				// right direction
				dirToTarget = Quaternion.Euler(0f, Mathf.Sign(angle) * m_fov * 0.5f, 0f) * transform.forward;
			}
			SpawnPoint.rotation = Quaternion.LookRotation(dirToTarget);
		}
		
		private void AimAtAngle()
		{
			var dirToTarget = (m_centerPoint - SpawnPoint.position).normalized;

			// Starts at half the arc to one side and steps across it: 45 degrees and 4 shots give
			// -22.5, -7.5, 7.5 and 22.5. A single shot goes at -22.5.
			var angle = -(m_spreadAngle * 0.5f) + (m_shotCount * m_angleStep);
			var targetDir = Quaternion.AngleAxis(angle, Vector3.up) * dirToTarget;
			SpawnPoint.forward = targetDir;
		}
	}
}
