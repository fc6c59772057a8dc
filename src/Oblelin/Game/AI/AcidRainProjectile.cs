/*
 * Throws a projectile along a ballistic arc toward Target and creates the acid rain damage area
 * there shortly before the arc ends. Shoot clears the per-flight state, computes the arc's
 * duration and applies the launch force. Update compares elapsed time against that duration. It
 * creates the rain once, ACID_RAIN_START_DELAY seconds before the end, and at the end it posts the
 * stop sound and raises ReleaseEvent. Target, LayerMask, TargetMask, Config and Owner must be set
 * before Shoot, because the arc and CreateDamageSource read them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class AcidRainProjectile : MonoBehaviour, IReleasable<AcidRainProjectile>
	{
		[SerializeField] private Rigidbody m_rigidbody;
		[SerializeField] private GameObject m_vfx;
		/// <summary>
		/// Seconds before the computed landing time at which the rain is created. For example, a 3
		/// s arc creates it at 2 s, and an arc of 1 s or less creates it on the first Update.
		/// </summary>
		private const float ACID_RAIN_START_DELAY = 1;

		private BaseVfx m_aoeCircle;
		private float m_lifeTime;
		private AcidRain m_acidRain;
		public Vector3 Target { get; set; }
		public LayerMask LayerMask { get; set; }
		public Oblelin.Engine.General.Runtime.BitMasks.TargetBitMask TargetMask { get; set; }
		public AcidRainConfig Config { get; set; }
		public MapNullable<BaseCharacterLogic> Owner { get; set; }

		private float m_duration;
		private bool m_damageSourceCreated;

		public event Action<AcidRainProjectile> ReleaseEvent;

		public void Shoot(BaseVfx aoeCircle)
		{
			// Cleared on every shot so a reused projectile creates its rain again; otherwise the
			// guard in Update would skip it.
			m_damageSourceCreated = false;
			m_aoeCircle = aoeCircle;
			m_rigidbody.isKinematic = false;
			enabled = true;
			m_lifeTime = 0;

			m_vfx.SetActive(true);
			// The arc aims at Target plus the config offset, but CreateDamageSource places the
			// rain at Target itself.
			Vector3 point = Target + Config.AcidRainProjectileOffset;
			Trajectory trajectory = new Trajectory()
			{
				Height = 0,
				From = transform.position,
				To = point,
				Gravity = Physics.gravity,
			};
			// m_duration drives both time checks in Update.
			m_duration = trajectory.GetDuration();
			m_rigidbody.AddForce(trajectory.Calculate());
		}

		private void Update()
		{
			m_lifeTime += Time.deltaTime;

			// The flag makes this run once per shot. Making the body kinematic halts the arc where
			// it is.
			if (!m_damageSourceCreated && m_lifeTime >= m_duration - ACID_RAIN_START_DELAY)
			{
				m_rigidbody.isKinematic = true;
				CombatSounds.PostPlayEvent(Config.ExplosionEvent, gameObject);
				CreateDamageSource();
				m_vfx.SetActive(false);
			}

			// m_acidRain is always set by this point, because lifeTime >= duration also satisfies
			// lifeTime >= duration - 1, so the branch above has already run.
			if (m_lifeTime >= m_duration)
			{
				CombatSounds.PostPlayEvent(Config.RainStopEvent, m_acidRain.gameObject);
				ReleaseEvent?.Invoke(this);
			}
		}

		/// <summary>
		/// Instantiates a fresh copy of the rain model prefab and wires it with this projectile's
		/// owner, masks and AOE circle. It then positions and activates it, calling Init before
		/// Enable. Owner.Value must be non-null, since its damage handler is read here.
		/// </summary>
		private void CreateDamageSource()
		{
			m_damageSourceCreated = true;
			AcidRainModel model = Instantiate(Config.AcidRainModel);
			m_acidRain = (AcidRain)Config.Create(model.gameObject);
			m_acidRain.DamageDealer = Config.DamageDealerConfig.Create(model.gameObject);
			m_acidRain.Owner = Owner;
			m_acidRain.LayerMask = LayerMask;
			m_acidRain.TargetMask = TargetMask;
			m_acidRain.CircleVFX = m_aoeCircle;
			m_acidRain.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
			m_acidRain.transform.position = Target;
			m_acidRain.gameObject.SetActive(true);
			m_acidRain.Init();
			m_acidRain.Enable();
		}
	}
}
