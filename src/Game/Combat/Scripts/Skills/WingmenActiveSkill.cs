/*
 * Active skill that owns one wingman drone, created hidden at setup and summoned for a set
 * lifetime on use. AfterCreated builds a port object at a configured offset under the owner,
 * creates the drone, wires it to that port and to the owner's collision resolver, hides it, then
 * creates the damage dealer. Destroy removes all of these. Execute does nothing while the drone is
 * active. Otherwise it runs the dealer on the owner, flies the drone in and starts the timer that
 * Update counts down.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Drone;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	public class WingmenActiveSkill : BaseActiveSkill<WingmenActiveSkillConfig>
	{
		private DronesResolveCollisionLogic m_dronesResolveCollisionLogic;

		private Transform m_dronePort;

		private WingmenSpringDroneLogic m_drone;

		private BaseDamageDealer m_damageDealer;

		private bool m_skillActivated;

		/// <summary>
		/// Seconds left before the summoned drone flies out; it is counted down only while
		/// m_skillActivated is set.
		/// </summary>
		private float m_droneTimer;
		
		public WingmenActiveSkill(WingmenActiveSkillConfig config) : base(config)
		{
		}

		public override void AfterCreated()
		{
			base.AfterCreated();
			m_dronePort = new GameObject("WingmenDronePort").transform;
			m_dronePort.parent = Owner.Value.transform;
			m_dronePort.localPosition = Config.DronePortOffset;

			m_dronesResolveCollisionLogic = Map<int, DronesResolveCollisionLogic>.Get(Owner.Value.GetHashCode());

			InstantiateModel();
			m_drone.Config = Config.WingmenDroneConfig;
			m_drone.Owner = Owner;
			m_drone.GetDamageHandler = GetDamageHandler;
			m_drone.ThreatSource = Map<int, ThreatSource>.Get(Owner.Value.GetHashCode());
			m_drone.LayerMask = LayerMask;
			m_drone.TargetMask = TargetMask;
			m_drone.DronePort = m_dronePort;
			m_drone.Init();
			m_dronesResolveCollisionLogic.Add(m_drone.DroneMovementLogic);
			m_drone.gameObject.SetActive(false);

			LayerMask = Config.SkillLayers;
			TargetMask = Config.SkillTargetMask;
			m_damageDealer = Config.DamageDealerConfig.Create(Owner.Value.gameObject);
		}

		public override void Destroy()
		{
			base.Destroy();
			Object.Destroy(m_dronePort.gameObject);
			Object.Destroy(m_drone.gameObject);
			Object.Destroy(m_damageDealer);
			m_dronesResolveCollisionLogic.Remove(m_drone.DroneMovementLogic);
		}

		private void InstantiateModel()
		{
			// The port must already exist, since the drone's start position is read from it.
			m_drone = Config.WingmenDroneConfig.Create() as WingmenSpringDroneLogic;
			m_drone.SetPosition(m_dronePort.position);
		}

		public override bool Execute()
		{
			if (m_drone.IsActive)
			{
				return false;
			}

			var damageable = Owner.Value.Damageable;
			m_damageDealer.DamageHandler = GetSkillDamageHandler();
			m_damageDealer.DealTo(damageable, this, Owner.Value.transform.position, damageable.DamageAffects);

			m_drone.FlyIn();
			m_droneTimer = Config.DroneLifeTime;
			m_skillActivated = true;
			ResetCooldown();
			ReduceEnergy();
			return false;
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);
			if (!m_skillActivated)
			{
				return;
			}

			m_droneTimer -= deltaTime;
			// With a 5 second lifetime at 60 updates per second, about 300 updates pass before the
			// drone flies out. Any overshoot below zero is discarded.
			if (m_droneTimer > 0)
			{
				return;
			}

			m_skillActivated = false;
			m_drone.FlyOut();
		}

		private DamageHandler GetDamageHandler()
		{
			return GetSkillDamageHandler();
		}
	}
}
