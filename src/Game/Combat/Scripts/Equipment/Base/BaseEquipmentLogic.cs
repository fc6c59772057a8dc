/*
 * Tracks which equipment configs are equipped in each EquipmentSlot and derives passive skills,
 * combat stats and customization set configs from them. Replace and Remove edit per-slot lists of
 * pooled entries, pass primary and secondary weapon changes to WeaponLogic at index 0 or 1, and
 * bump a change counter. StartCountingChanges and EndCountingChanges reset and read that counter
 * around a batch of edits. The getters walk every slot; weapon slots count only during combat and
 * only for the weapon WeaponLogic reports as active, while all other slots count at all times.
 * WeaponLogic must be assigned before a weapon slot is changed.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.CharacterCustomization.Runtime;
using JetBrains.Annotations;
using UnityEngine;

namespace Game.Combat.Scripts.Equipment.Base {
	/// <summary>
	/// Weapon payload handed to WeaponLogic; a new one is built on each call to
	/// EquipmentData.ToWeaponData.
	/// </summary>
	public class WeaponData {
		public EquipmentBufferData Data { get; set; }
		public BaseWeaponConfig Config { get; set; }
	}

	/// <summary>
	/// Pairs a passive skill instance, already stamped with the item's level and rarity, with the
	/// config it was created from.
	/// </summary>
	public struct EquipmentPassiveSkillData {
		public BaseSkill Skill { get; set; }
		public BasePassiveSkillConfig Config { get; set; }
	}

	public class BaseEquipmentLogic : MonoBehaviour {
		public BaseWeaponLogic WeaponLogic { get; set; }

		/// <summary>
		/// The map is filled with an empty list for every EquipmentSlot value when the object is
		/// built, so m_map[slot] in Replace and Remove finds the slot's list.
		/// </summary>
		private readonly Dictionary<EquipmentSlot, List<EquipmentData>> m_map = CreateMap();

		/// <summary>
		/// Counts Replace calls that change something, plus every Remove call.
		/// </summary>
		private int m_counter;

		private static Dictionary<EquipmentSlot, List<EquipmentData>> CreateMap() {
			var map = new Dictionary<EquipmentSlot, List<EquipmentData>>();
			foreach (var slot in EnumTraits<EquipmentSlot>.Values) {
				map.Add(slot, new List<EquipmentData>());
			}

			return map;
		}

		/// <summary>
		/// True only when the slot has at least one entry.
		/// </summary>
		public bool Contains(EquipmentSlot slot) => m_map.ContainsKey(slot) && m_map[slot].Count > 0;

		/// <summary>
		/// Only the first entry of a slot's list is used. An entry with the same ConfigID and Level
		/// returns early, so the counter and WeaponLogic are left untouched. A filled slot is
		/// updated in place; an empty slot gets a pooled entry. Example: replacing a level 3 item
		/// with the same config at level 4 updates the entry and counts one change.
		/// </summary>
		public void Replace(EquipmentSlot slot, EquipmentBufferData bufferData, BaseEquipmentConfig config) {
			EquipmentData data;

			if (Contains(slot)) {
				data = m_map[slot][0];
				if (data.Data.ConfigID == bufferData.ConfigID && data.Data.Level == bufferData.Level) {
					return;
				}
				data.Data = bufferData;
				data.Config = config;
			}
			else {
				data = ObjectPool<EquipmentData>.Pop();
				data.Data = bufferData;
				data.Config = config;
				m_map[slot].Add(data);
			}

			m_counter++;

			switch (slot) {
				case EquipmentSlot.PrimaryWeapon:
				case EquipmentSlot.SecondaryWeapon:
					var index = GetSlotIndex(slot);
					// During combat the weapon at the index is replaced; in any other game state
					// it is added through WeaponLogic.Add instead.
					if (MonoSingleton<GameStateManager>.Instance.CurrentGameState == GameState.Combat) {
						WeaponLogic.Replace(index, data.ToWeaponData());
					}
					else {
						WeaponLogic.Add(index, data.ToWeaponData());
					}
					break;
			}
		}

		/// <summary>
		/// The counter goes up even when the slot is already empty. Entries go back to the pool
		/// before the list is cleared, so no pooled object is still held by the map.
		/// </summary>
		public void Remove(EquipmentSlot slot) {
			m_counter++;

			var list = m_map[slot];
			for (int i = 0, n = list.Count; i < n; i++) {
				ObjectPool<EquipmentData>.Push(list[i]);
			}
			m_map[slot].Clear();

			switch (slot) {
				case EquipmentSlot.PrimaryWeapon:
				case EquipmentSlot.SecondaryWeapon:
					WeaponLogic.RemoveAt(GetSlotIndex(slot));
					break;
			}
		}

		/// <summary>
		/// Each call creates new skill instances through FetchPassiveSkills. Example: in combat
		/// with ActiveWeaponIndex 1, only the secondary weapon's skills are collected; outside
		/// combat neither weapon slot adds any skills.
		/// </summary>
		public List<EquipmentPassiveSkillData> GetPassiveSkills() {
			var result = new List<EquipmentPassiveSkillData>();

			foreach (var pair in m_map) {
				switch (pair.Key) {
					case EquipmentSlot.PrimaryWeapon:
					case EquipmentSlot.SecondaryWeapon:
						if (MonoSingleton<GameStateManager>.Instance.CurrentGameState == GameState.Combat) {
							var index = GetSlotIndex(pair.Key);
							if (WeaponLogic.ActiveWeaponIndex == index) {
								FetchPassiveSkills(ref result, pair);
							}
						}

						break;
					default:
						FetchPassiveSkills(ref result, pair);
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Collects stats under the same slot rules as GetPassiveSkills, adding every counted item
		/// into one new CombatStatsComponent.
		/// </summary>
		public CombatStatsComponent GetStats() {
			var result = new CombatStatsComponent();


			foreach (var pair in m_map) {
				switch (pair.Key) {
					case EquipmentSlot.PrimaryWeapon:
					case EquipmentSlot.SecondaryWeapon:
						if (MonoSingleton<GameStateManager>.Instance.CurrentGameState == GameState.Combat) {
							var index = GetSlotIndex(pair.Key);
							if (WeaponLogic.ActiveWeaponIndex == index) {
								FetchStatsData(ref result, pair);
							}
						}

						break;
					default:
						FetchStatsData(ref result, pair);
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Unlike the other getters this walks weapon slots in any game state. Each customization
		/// item adds its SetConfig, so two items from the same set add it twice.
		/// </summary>
		public List<CustomizationSetConfig> GetSetConfigs() {
			var result = new List<CustomizationSetConfig>();

			foreach (var pair in m_map) {
				foreach (var data in pair.Value) {
					if (data.Config is CustomizationEquipmentConfig customizationConfig) {
						result.Add(customizationConfig.SetConfig);
					}
				}
			}

			return result;
		}

		public void StartCountingChanges() => m_counter = 0;

		public int EndCountingChanges() {
			var result = m_counter;
			m_counter = 0;
			return result;
		}

		/// <summary>
		/// The secondary weapon and secondary accessory slots map to index 1; every other slot maps
		/// to 0.
		/// </summary>
		private int GetSlotIndex(EquipmentSlot slot) {
			if (slot == EquipmentSlot.SecondaryWeapon || slot == EquipmentSlot.SecondaryAccessory) {
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// For each item and each of its passive skill configs, a fresh skill is created and given
		/// the item's level and rarity. Example: two items with two configs each give four entries.
		/// </summary>
		private static void FetchPassiveSkills(
			ref List<EquipmentPassiveSkillData> result,
			KeyValuePair<EquipmentSlot, List<EquipmentData>> pair
		) {
			for (int i = 0; i < pair.Value.Count; i++) {
				var data = pair.Value[i];
				for (var j = 0; j < data.Config.PassiveSkillConfigs.Count; j++) {
					var skillConfig = data.Config.PassiveSkillConfigs[j];
					var skill = skillConfig.Create();
					skill.Level = data.Data.Level;
					skill.Rarity = data.Data.Rarity;
					result.Add(new EquipmentPassiveSkillData {Skill = skill, Config = skillConfig});
				}
			}
		}

		/// <summary>
		/// Adds each item's BaseStats and then its Stats, each passed the item's level and rarity.
		/// </summary>
		private static void FetchStatsData(
			ref CombatStatsComponent result,
			KeyValuePair<EquipmentSlot, List<EquipmentData>> pair
		) {
			for (int i = 0; i < pair.Value.Count; i++) {
				var data = pair.Value[i];

				//base stats
				result.Add(data.Config.BaseStats, data.Data.Level, data.Data.Rarity);

				//stats
				result.Add(data.Config.Stats, data.Data.Level, data.Data.Rarity);
			}
		}

		/// <summary>
		/// Pooled, mutable slot entry; Replace overwrites its fields in place when a slot is
		/// already filled.
		/// </summary>
		private class EquipmentData {
			public EquipmentBufferData Data { get; set; }
			public BaseEquipmentConfig Config { get; set; }

			/// <summary>
			/// The as cast gives a null Config when the equipped config is not a BaseWeaponConfig.
			/// </summary>
			public WeaponData ToWeaponData() {
				return new WeaponData {
					Config = Config as BaseWeaponConfig,
					Data = Data
				};
			}
		}
	}
}
