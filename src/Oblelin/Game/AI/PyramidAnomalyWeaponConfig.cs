/*
 * Asset that holds the hammer damage-source config and the damage dealer config for the pyramid
 * creature weapon. Create builds a new PyramidAnomalyWeapon, which reads both through the
 * properties.
 */
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "PyramidAnomalyWeaponConfig", menuName = "Weapons/Creatures/PyramidAnomalyWeaponConfig")]
	public class PyramidAnomalyWeaponConfig : BaseWeaponConfig
	{
		[SerializeField] private PyramidHammerConfig m_hammerDamageSourceConfig;
		/// <summary>
		/// PyramidAnomalyWeapon.Init assigns this to the hammer executor's DealerConfig.
		/// </summary>
		[SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;

		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
		public PyramidHammerConfig HammerConfig => m_hammerDamageSourceConfig;

		public override BaseWeapon Create()
		{
			return new PyramidAnomalyWeapon(this);
		}
	}
}
