/*
 * Declares a Gear-menu config asset type; through CustomizationEquipmentConfig it supplies a set
 * config to equipment set lookups.
 */
using UnityEngine;
using Game.Combat.Scripts.Equipment.Base;

namespace Game.Combat.Scripts.Armor.Base {
	[CreateAssetMenu(fileName = nameof(ArmorConfig), menuName = "Gear/" + nameof(ArmorConfig))]
	public class ArmorConfig : CustomizationEquipmentConfig {
	}
}
