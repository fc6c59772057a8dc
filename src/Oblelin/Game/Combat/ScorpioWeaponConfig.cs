/*
 * Configuration asset for the scorpion weapon that adds acid rain settings to the shootable weapon
 * config; Create builds a ScorpioWeapon bound to this asset.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using UnityEngine;

namespace Oblelin.Game.Combat
{
	[CreateAssetMenu(fileName = "ScorpioWeaponConfig", menuName = "Weapons/Creatures/ScorpioWeaponConfig")]
	public class ScorpioWeaponConfig : ShootableWeaponConfig<ShootableWeaponModel>
	{
		[SerializeField] private AcidRainConfig m_acidRainConfig;
		public AcidRainConfig AcidRainConfig => m_acidRainConfig;
		public override BaseWeapon Create() => new ScorpioWeapon(this);
	}
}
