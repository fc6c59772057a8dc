/*
 * Serialized weapon asset settings. The base holds the HUD and secondary-attack icons and requires
 * subclasses to supply Create, which builds the runtime weapon. The generic layer adds a typed
 * model and a damage dealer config.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
	public abstract class BaseWeaponConfig : Equipment.Base.BaseEquipmentConfig
	{
		[SerializeField] private Sprite m_combatHUDIcon;
		[SerializeField] private Sprite m_secondaryAttackIcon;

		public abstract BaseWeapon Create();

		public Sprite CombatHUDIcon => m_combatHUDIcon;
		public Sprite SecondaryAttackIcon => m_secondaryAttackIcon;

		/// <summary>
		/// Overwrites the serialized icon, so CombatHUDIcon returns the new sprite afterwards.
		/// </summary>
		public void SetHUDIcon(Sprite sprite) => m_combatHUDIcon = sprite;
	}

	public abstract class BaseWeaponConfig<T> : BaseWeaponConfig where T : BaseWeaponModel
	{
		[SerializeField] private T m_model;
		[SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;

		public T Model => m_model;
		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
	}
}
