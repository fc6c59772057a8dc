/*
 * Homing projectile for the drone. Enable sets a waypoint out along the launcher direction. Update
 * steers toward it and, within one unit, switches to a terminal phase that tracks the target. On a
 * hit it spawns impact effects and an AOE blast, then destroys itself. LauncherSetting, Target,
 * DestinationOffest and Owner must be set before Enable, because Enable reads them.
 */
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class DroneAnomalyGuidedBullet : ColliderDamageSource<DroneAnomalyGuidedBulletConfig>
	{
		private enum Phase
		{
			Ascent,
			Terminal
		}

		public DroneAnomalyLogic.LauncherSetting LauncherSetting { get; set; }
		public Transform Target { get; set; }
		public Vector3 DestinationOffest { get; set; }
	
		private Vector3 m_velocity;
		private Vector3 m_destination;
		private Phase m_phase;
		private SteeringLogic m_targetSteeringLogic;
	
		public override void Destroy()
		{
			Destroy(gameObject);
		}

		protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
		{
			var result = DamageDealer.DealTo(collider, this, collisionPoint);
			// Only these two failures let the bullet fly on. Success or any other result triggers
			// the impact and ends the bullet.
			if (result == BaseDamageDealer.Result.FAILURE_TARGET_MASK ||
			    result == BaseDamageDealer.Result.FAILURE_DAMAGE_IGNORED)
				return;
			
			Impact(collider, collisionPoint);
			Destroy();
		}
	
		private void Impact(Collider collider, Vector3 collisionPoint)
		{
			var impactVfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ImpactVFX.Value).Pop();
			impactVfx.Play(transform.position, transform.rotation);
			CombatSounds.PostPlayEvent(Config.HitEvent, impactVfx.gameObject);
			
			// The blast is instantiated from a prefab at the collision point, and its damage
			// source and dealer are added to that new object.
			var aoe = Instantiate(Config.AOE, collisionPoint, Quaternion.identity);
			var aoeSource = Config.AOEConfig.Create(aoe) as DroneAnomalyBulletAOE;
			aoeSource.Owner = Owner;
			aoeSource.LayerMask = LayerMask;
			aoeSource.TargetMask = TargetMask;
			aoeSource.DamageDealer = Config.AOEDamageDealerConfig.Create(aoe);
			// If the owner is gone, a fresh DamageHandler is used so the blast can still deal
			// damage.
			if (!Owner.IsNull())
			{
				aoeSource.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
			}
			else
			{
				aoeSource.DamageDealer.DamageHandler = new DamageHandler();
			}
			aoeSource.Init();
			aoeSource.Enable();
		}
	
		public override void Enable ()
		{
			base.Enable();
			
			CombatSounds.PostPlayEvent(Config.ShootEvent, gameObject);
			CombatSounds.PostPlayEvent(Config.FlyEvent, gameObject);
	
			// The target's steering logic is kept so the terminal phase can lead the target by its
			// velocity.
			m_targetSteeringLogic = SteeringLogic.Get(Target);
			
			var distance = Vector3.Distance(Target.position, LauncherSetting.LaunchPoint.position);
			// The launch distance has a floor of MinDistance. Example: target 3 units away with
			// MinDistance 5 and AscentDistance 0.5 gives a waypoint 2.5 units from the bullet.
			distance = Mathf.Max(distance, Config.MinDistance);
	
			// LauncherSetting.Direction is taken in the owner's local space and converted to world
			// space.
			var direction = Owner.Value.transform.TransformDirection(LauncherSetting.Direction);
			m_destination = transform.position + LauncherSetting.AscentDistance * distance * direction;
			
			// Starts already moving toward the waypoint at IntialForce speed.
			m_velocity = (m_destination - transform.position).normalized * Config.IntialForce;
	
			m_phase = Phase.Ascent;
		}
	
		void Update()
		{
			if (m_phase == Phase.Ascent)
			{
				// A squared distance under 1 means the bullet is within one unit of the waypoint.
				if (Vector3.SqrMagnitude(transform.position - m_destination) < 1.0f)
				{
					m_phase = Phase.Terminal;
				}
			}
			else
			{
				// If the target is lost, the last destination stays and the bullet flies on toward
				// it.
				if (Target != null)
				{
					if (!Owner.IsNull())
					{
						// Aims one frame ahead of the target. The offset is rotated to face along
						// the flattened owner-to-target direction, so it is applied relative to
						// where the shot came from.
						var target = Target.position + (Vector3)(m_targetSteeringLogic.Velocity * Time.deltaTime);
						var canonAngle = target - Owner.Value.transform.position;
						var canonAngleFlat = canonAngle.XZ().normalized;
						m_destination = Quaternion.LookRotation(canonAngleFlat) * DestinationOffest + target;
					}
					else
					{
						// Without an owner, the offset is applied in the target's local space
						// instead.
						m_destination = Target.TransformPoint(DestinationOffest) + (Vector3)(m_targetSteeringLogic.Velocity * Time.deltaTime);
					}
				}
			}
			
			// Steering: the desired velocity is Speed toward the destination, and the change
			// toward it is scaled by deltaTime and capped at Force per frame. Example: from rest
			// with Speed 20 and a deltaTime of 0.02, the change is 0.4, well under a Force of 5.
			var acceleration = (m_destination - transform.position).normalized * Config.Speed - m_velocity;
			acceleration = Vector3.ClampMagnitude(acceleration * Time.deltaTime, Config.Force);
			m_velocity += acceleration;
	
			transform.position += m_velocity * Time.deltaTime;
			
			// LookRotation needs a non-zero direction, so rotation is left unchanged when the
			// bullet is stationary.
			if (m_velocity.sqrMagnitude > 0.0f) {
				transform.rotation = Quaternion.LookRotation(m_velocity.normalized);
			}
		}
	}
}
