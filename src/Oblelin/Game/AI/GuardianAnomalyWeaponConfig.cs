/*
 * Holds the settings for one creature weapon as an editor-created asset. The fields are grouped by
 * name into shoot, charged shoot, slashing, scythe beam wave and bird strike sets of bullet
 * configs, damage dealer configs, trails, prototypes and effects. Each serialized field is exposed
 * through a read-only property. Create builds a GuardianAnomalyWeapon around this asset, so that
 * weapon reads all of its settings through these properties.
 */
using Oblelin;
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.AI
{
	/// <summary>
	/// Adds this asset type to the editor's Create menu at the given path, with the given default
	/// file name.
	/// </summary>
	[CreateAssetMenu(fileName = "GuardianAnomalyWeaponConfig", menuName = "Weapons/Creatures/GuardianAnomalyWeaponConfig")]
	public class GuardianAnomalyWeaponConfig : BaseWeaponConfig
	{
		/// <summary>
		/// The plain shot uses a BulletV2Config, while the charged shot and the scythe wave use
		/// TravelTriggerBulletConfig.
		/// </summary>
		[SerializeField] private BulletV2Config m_shootBulletConfig;
		[SerializeField] private BaseDamageDealerConfig m_shootDamageDealerConfig;
		[SerializeField] private SelfManagedVfxNullable m_shootMuzzleFlashVFX;

		[SerializeField] private TravelTriggerBulletConfig m_chargedShootBulletConfig;
		[SerializeField] private BaseDamageDealerConfig m_chargedShootDamageDealerConfig;
		/// <summary>
		/// Most effects use the self-managed wrapper; only the bird strike flying effect below is
		/// user-managed.
		/// </summary>
		[SerializeField] private SelfManagedVfxNullable m_chargingVFX;
		[SerializeField] private BulletTrail m_chargedShootBulletTrailPrototype;

		[SerializeField] private SelfManagedVfxNullable m_slashingVFX;

		[SerializeField] private TravelTriggerBulletConfig m_scytheBeamWaveConfig;
		[SerializeField] private BaseDamageDealerConfig m_scytheBeamWaveDamageDealerConfig;
		[SerializeField] private BulletTrail m_scytheBeamWaveTrailPrototype;
		/// <summary>
		/// Written with global:: because inside namespace Oblelin.Game.AI the name Game would
		/// resolve to Oblelin.Game rather than the root Game namespace.
		/// </summary>
		[SerializeField] private global::Game.Combat.Scripts.Weapons_New.DamageSources.BulletControlledRailDamageSource m_scytheBeamGroundBurstPrototype;
		
		[SerializeField] private BaseDamageDealerConfig m_birdStrikeDamageDealerConfig;
		[SerializeField] private SelfManagedVfxNullable m_birdStrikeSwitchInVFX;
		[SerializeField] private UserManagedVfxNullable m_birdStrikeFlyingVFX;

		/// <summary>
		/// These properties only read their fields, so the values change only through the asset in
		/// the editor.
		/// </summary>
		public BulletV2Config ShootBulletConfig => m_shootBulletConfig;
		public BaseDamageDealerConfig ShootDamageDealerConfig => m_shootDamageDealerConfig;
		public SelfManagedVfxNullable ShootMuzzleFlashVFX => m_shootMuzzleFlashVFX;
		
		public TravelTriggerBulletConfig ChargedShootBulletConfig => m_chargedShootBulletConfig;
		public BaseDamageDealerConfig ChargedShootDamageDealerConfig => m_chargedShootDamageDealerConfig;
		public SelfManagedVfxNullable ChargingVFX => m_chargingVFX;
		public BulletTrail ChargedShootBulletTrailPrototype => m_chargedShootBulletTrailPrototype;
		
		public SelfManagedVfxNullable SlashingVFX => m_slashingVFX;

		public TravelTriggerBulletConfig ScytheBeamWaveConfig => m_scytheBeamWaveConfig;
		public BaseDamageDealerConfig ScytheBeamWaveDamageDealerConfig => m_scytheBeamWaveDamageDealerConfig;
		public BulletTrail ScytheBeamWaveTrailPrototype => m_scytheBeamWaveTrailPrototype;
		public global::Game.Combat.Scripts.Weapons_New.DamageSources.BulletControlledRailDamageSource ScytheBeamGroundBurstPrototype => m_scytheBeamGroundBurstPrototype;
		
		public BaseDamageDealerConfig BirdStrikeDamageDealerConfig => m_birdStrikeDamageDealerConfig;
		public SelfManagedVfxNullable BirdStrikeSwitchInVFX => m_birdStrikeSwitchInVFX;
		public UserManagedVfxNullable BirdStrikeFlyingVFX => m_birdStrikeFlyingVFX;

		/// <summary>
		/// Each call returns a new weapon instance, and all of them share this asset as their
		/// config.
		/// </summary>
		public override BaseWeapon Create()
		{
			return new GuardianAnomalyWeapon(this);
		}
	}
}
