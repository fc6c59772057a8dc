/*
 * Drives a scorpion creature's attacks on top of the animator-paced shooting base; this class
 * gives the primary shot no effect. Queuing the secondary attack plays a charge effect on a bone
 * container and a circle marker at AcidRainTarget. While the shot is pending, Update moves the
 * marker to follow AcidRainTarget. SecondaryShoot freezes the target, launches a pooled acid rain
 * projectile from the model's Out point and hands it the marker. If the weapon is disabled or
 * destroyed first, the marker is stopped and released here.
 */
using UnityEngine;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;

namespace Oblelin.Game.Combat
{
	public class ScorpioWeapon : CreatureShootableWeapon<ScorpioWeaponConfig>
	{
		private const string CHARGE_VFX_CONTAINER = "Bone003";
		private static Quaternion CHARGE_ROTATION = Quaternion.Euler(0, 90, 0);
		
		private BaseVfx m_circleVFX;
		private bool m_updateCircle;
		private Vector3 m_rainTarget;
		private int m_chargerContainerID;

		public Vector3 AcidRainTarget { get; set; }
		
		public ScorpioWeapon(ScorpioWeaponConfig config) : base(config)
		{
			// Hashed the same way as the container keys, so the charge effect can be looked up in
			// Containers.
			m_chargerContainerID = Animator.StringToHash(CHARGE_VFX_CONTAINER);
		}

		protected override void PrimaryShoot() { }

		protected override void EnqueueSecondary()
		{
			base.EnqueueSecondary();
			// Snapshot of the target at queue time, kept current by Update until the shot fires.
			m_rainTarget = AcidRainTarget;
			
			AcidRainConfig config = Config.AcidRainConfig;
			BaseVfx chargeVfx = BaseVfxPool.Get(config.ChargeVFX).Pop();
			// The charge effect is parented to the bone container and turned 90 degrees about Y.
			chargeVfx.Play(Containers[m_chargerContainerID]).transform.localRotation = CHARGE_ROTATION;
			m_circleVFX = BaseVfxPool.Get(config.AoeVFX).Pop().Play(m_rainTarget);
			// True while this weapon owns the marker; Disable and Destroy release it only in that
			// state.
			m_updateCircle = true;
		}

		protected override void SecondaryShoot()
		{
			// From here the marker belongs to the projectile, so later Disable or Destroy calls
			// leave it alone.
			m_updateCircle = false;
			AcidRainConfig config = Config.AcidRainConfig;
			AcidRainProjectile projectile = AcidRainProjectilePool.Get(config.AcidRainProjectile).Pop();
			projectile.gameObject.SetActive(true);
			projectile.Config = config;
			projectile.Target = m_rainTarget;
			projectile.TargetMask = TargetMask;
			projectile.LayerMask = LayerMask;
			projectile.Owner = Owner;
			projectile.transform.position = Model.Out.position;
			// The projectile is set up fully before Shoot, which receives the marker effect.
			projectile.Shoot(m_circleVFX);
		}

		public override bool Update(WeaponInputData inputData)
		{
			if (m_updateCircle)
			{
				m_rainTarget = AcidRainTarget;
				m_circleVFX.transform.position = m_rainTarget;
			}
			return base.Update(inputData);
		}

		public override void Enable()
		{
			base.Enable();
			m_updateCircle = false;
		}

		public override void Disable()
		{
			base.Disable();
			if (m_updateCircle)
			{
				m_circleVFX.Stop();
				m_circleVFX.Release();
				m_updateCircle = false;
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			if (m_updateCircle)
			{
				m_circleVFX.Stop();
				m_circleVFX.Release();
				m_updateCircle = false;
			}
		}
	}
}
