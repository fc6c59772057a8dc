using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;

using UnityEngine;


namespace Oblelin.Game.AI
{
	/// <summary>
	/// Configuration class for the StarAnomaly weapon, which fires projectiles from several shoot points.
	/// Used to generate the appropriate weapon instance and handle its damage properties and model settings.
	/// </summary>
	[CreateAssetMenu(fileName = "StarAnomalyWeaponConfig", menuName = "Weapons/StarAnomalyWeaponConfig", order = 0)]
	public class StarAnomalyWeaponConfig : BaseWeaponConfig
	{
		/// <summary>
		/// Configuration object for the damage dealing behavior when overdrive is active.
		/// </summary>
		[SerializeField] private BaseDamageDealerConfig m_overdriveDamageDealerConfig;

		/// <summary>
		/// Configuration settings for the overdrive damage source that defines its behavior when active.
		/// </summary>
		[SerializeField] private StarAnomalyOverdriveConfig m_overdriveConfig;

		/// <summary>
		/// MeleeWeaponModel instantiated for the StarAnomaly weapon's overdrive mode.
		/// </summary>
		[SerializeField] private MeleeWeaponModel m_overdriveModel;

		/// <summary>
		/// Configuration for the damage source powering the standard projectile attack of this weapon.
		/// </summary>
		[SerializeField] private BaseDamageSourceConfig m_bulletConfig;

		/// <summary>
		/// Configuration settings for the damage dealing behavior of the projectiles.
		/// </summary>
		[SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;

		/// <summary>
		/// Configuration settings for touch-based damage dealing behavior of the StarAnomaly weapon.
		/// </summary>
		[SerializeField] private SimpleDamageDealerConfig m_touchDealerConfig;

		/// <summary>
		/// Configuration for the damage dealer that applies damage during the overdrive state.
		/// </summary>
		public BaseDamageDealerConfig OverdriveDamageDealerConfig => m_overdriveDamageDealerConfig;

		/// <summary>
		/// Returns the configuration containing settings for the star anomaly's overdrive damage source behavior.
		/// </summary>
		public StarAnomalyOverdriveConfig OverdriveDamageSourceConfig => m_overdriveConfig;

		/// <summary>
		/// Returns the model used for the overdrive version of the star anomaly weapon in this configuration.
		/// </summary>
		public MeleeWeaponModel OverdriveModel => m_overdriveModel;

		/// <summary>
		/// Returns the configured damage source for the bullet projectiles that this weapon can fire.
		/// </summary>
		public BaseDamageSourceConfig BulletConfig => m_bulletConfig;

		/// <summary>
		/// Returns the configuration object that defines how damage is dealt when the projectiles hit targets.
		/// </summary>
		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

		/// <summary>
		/// Returns the configuration for the touch damage dealer.
		/// </summary>
		public SimpleDamageDealerConfig TouchDealerConfig => m_touchDealerConfig;

		/// <summary>
		/// Creates a new instance of the Star Anomaly weapon based on this configuration.
		/// This method is typically called when initializing or spawning the weapon in-game.
		/// </summary>
		/// <returns>A new StarAnomalyWeapon object configured with the properties defined in this config.</returns>
		public override BaseWeapon Create() => new StarAnomalyWeapon(this);
	}
}
