/*
 * Declares a config asset type, created from the Gear asset menu, that adds nothing to
 * BaseEquipmentConfig.
 */
using UnityEngine;
using Game.Combat.Scripts.Equipment.Base;

namespace Game.Combat.Scripts.Accessory.Base {
	[CreateAssetMenu(fileName = nameof(AccessoryConfig), menuName = "Gear/" + nameof(AccessoryConfig))]
	public class AccessoryConfig : BaseEquipmentConfig {
	}
}
