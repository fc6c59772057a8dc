/*
 * Declares a Gear-menu config asset type; through CustomizationEquipmentConfig it supplies a set
 * config to equipment set lookups.
 */
using UnityEngine;
using Game.Combat.Scripts.Equipment.Base;

namespace Game.Combat.Scripts.Backpack.Base {
	[CreateAssetMenu(fileName = nameof(BackpackConfig), menuName = "Gear/" + nameof(BackpackConfig))]
	public class BackpackConfig : CustomizationEquipmentConfig {
	}
}
