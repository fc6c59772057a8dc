/*
 * Equipment logic asset for AI characters that adds only a serialized array of weapon configs,
 * read through WeaponConfigs.
 */
using Game.Character.Scripts.Equipment.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;


namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "AIEquipmentLogicConfig", menuName = "Characters/Equipment/AIEquipmentLogicConfig")]
	public class AIEquipmentLogicConfig : BaseEquipmentLogicConfig
	{
		[SerializeField]
		private BaseWeaponConfig[] m_weaponConfigs;
		public BaseWeaponConfig[] WeaponConfigs => m_weaponConfigs;
	}
}
