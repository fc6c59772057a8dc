/*
 * Asset for the drone test weapon. ShootInterval is the number of seconds a shot resets the
 * cooldown to, and the inspector keeps it at zero or above. Create builds a DroneTestWeapon bound
 * to this asset.
 */
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using JetBrains.Annotations;
using UnityEngine;

namespace Oblelin.Game.Combat;

[CreateAssetMenu(fileName = "DroneTestWeaponConfig", menuName = "Weapons/Drone/TestWeaponConfig", order = 0)]
public class DroneTestWeaponConfig : ShootableWeaponConfig<ShootableWeaponModel>
{
	[SerializeField]
	[Min(0f)]
	private float m_shootInterval;

	public float ShootInterval => m_shootInterval;

	public override BaseWeapon Create()
	{
		return new DroneTestWeapon(this);
	}
}
