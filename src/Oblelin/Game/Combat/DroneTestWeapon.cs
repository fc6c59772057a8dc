/*
 * Test weapon for a drone. Init spawns the model under the drone container. Update counts a
 * cooldown timer down and queues a shot operation when the input reports IsPrimary. Shoot builds a
 * bullet whose damage source and dealer are wired to this weapon's owner, masks and muzzle.
 */
using System;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using UnityEngine;

namespace Oblelin.Game.Combat;

public class DroneTestWeapon : BaseWeapon<DroneTestWeaponConfig, ShootableWeaponModel>
{
	private float m_shootTimer;

	public DroneTestWeapon(DroneTestWeaponConfig config)
		: base(config)
	{
	}

	public override void Destroy()
	{
		UnityEngine.Object.Destroy(Model.gameObject);
	}

	public override void Disable()
	{
		Clear();
	}

	public override void Enable()
	{
		Clear();
	}

	public override void Init()
	{
		Transform parent = Containers[DroneWeaponLogic.DRONE_CONTAINER_ID];
		Model = UnityEngine.Object.Instantiate(Config.Model, parent);
	}

	/// <summary>
	/// The timer drops on every call, even while idle, so it goes below zero. For example, with
	/// ShootInterval 0.5 a shot resets it to 0.5, and CoolingDown stays true for about half a
	/// second of calls.
	/// </summary>
	public override bool Update(WeaponInputData inputData)
	{
		m_shootTimer -= Time.deltaTime;
		// The base Update handles the input first; if it returns true, no new attack is queued on
		// this call.
		if (base.Update(inputData))
		{
			return true;
		}
		if (inputData.IsPrimary)
		{
			EnqueueAttack();
			return true;
		}
		return false;
	}

	private void EnqueueAttack()
	{
		Enqueue(new Operation
		{
			Condition = CoolingDown,
			Finalize = Shoot
		});
	}

	private bool CoolingDown()
	{
		return m_shootTimer > 0f;
	}

	private void Shoot()
	{
		m_shootTimer = Config.ShootInterval;
		// The bullet is created without a parent and is given Model.Out as ParentTransform, so
		// Init must have run before any shot.
		BulletModel bulletPrefab = (Config.BulletConfig as BaseBulletConfig).Model;
		BulletModel model = UnityEngine.Object.Instantiate(bulletPrefab);
		BaseDamageSource baseDamageSource = Config.BulletConfig.Create(model.gameObject);
		BaseDamageDealer damageDealer = Config.DamageDealerConfig.Create(model.gameObject);
		// Owner must hold a value here, because its damage handler is read directly.
		damageDealer.DamageHandler = Owner.Value.GetDamageHandler();
		baseDamageSource.Owner = Owner;
		baseDamageSource.LayerMask = LayerMask;
		baseDamageSource.TargetMask = TargetMask;
		baseDamageSource.DamageDealer = damageDealer;
		baseDamageSource.ParentTransform = Model.Out;
		baseDamageSource.Init();
		baseDamageSource.Enable();
	}
}
