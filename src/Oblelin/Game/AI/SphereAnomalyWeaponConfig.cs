using Game.Combat.Scripts.Weapons_New.Damages;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;

using UnityEngine;


namespace Oblelin.Game.AI
{
	/// <summary>
	/// Configuration class for <see cref="SphereAnomalyWeapon"/> that defines properties and behavior settings
	/// for the sphere anomaly's whip-like melee attack weapon. This class inherits from <see cref="MeleeWeaponConfig{TModel}"/>
	/// using <see cref="MeleeWeaponModel"/> as its model type.
	/// </summary>
	[CreateAssetMenu(fileName = "SphereAnomalyWeaponConfig", menuName = "Weapons/Creatures/SphereAnomalyWeaponConfig", order = 0)]
	public class SphereAnomalyWeaponConfig : MeleeWeaponConfig<MeleeWeaponModel>
	{
		/// <summary>
		/// Configuration settings defining how the sphere anomaly's whip attack behaves,
		/// specifically including its hitbox and visual effects.
		/// </summary>
		[SerializeField] private SphereAnomalyWhipConfig m_whipConfig;
		/// <summary>
		/// Exposed for other code through ShieldStatusEffectConfig; this weapon does not read it.
		/// </summary>
		[SerializeField] private CombatStatsStatusEffectDamageConfig m_shieldStatusEffectConfig;

		///<summary>
		///Gets the damage configuration for the shield status effect.
		///</summary>
		public CombatStatsStatusEffectDamageConfig ShieldStatusEffectConfig => m_shieldStatusEffectConfig;

		///<summary>
		///Gets the configuration containing the whip attack's properties and behaviors.
		///</summary>
		public SphereAnomalyWhipConfig WhipConfig => m_whipConfig;

		/// <summary>
		/// Creates a new instance of a <see cref="SphereAnomalyWeapon"/> using this configuration.
		/// This is typically called when spawning or initializing the sphere anomaly's weapon.
		/// </summary>
		/// <returns>A new instance of <see cref="SphereAnomalyWeapon"/> initialized with this configuration.</returns>
		public override BaseWeapon Create() => new SphereAnomalyWeapon(this);
	}
}
