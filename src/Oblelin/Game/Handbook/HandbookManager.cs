/*
 * Keeps two sets of unlocked handbook entries. One is keyed by config ID for every type except
 * creatures, and the other is keyed by AI archetype for creatures. An unlock adds to the matching
 * set and fires the unlock event only on the first add, so repeated unlocks are silent. Saving
 * hands out the live sets and loading adopts the save's sets, so the save object and the manager
 * share the same collections. Both sets are emptied when the manager is destroyed.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.UI;
using UnityEngine;

namespace Oblelin.Game.Handbook
{
	/// <summary>
	/// Manager for the game's handbook. Tracks unlocked entries and publishes related events.
	/// </summary>
	[SingletonHasGameData]
	public class HandbookManager : Singleton<HandbookManager>
	{
		/// <summary>
		/// Holds only non-creature entries. Creature unlocks live in the archetype set, so
		/// HasUnlockedHandbookEntry never reports a creature.
		/// </summary>
		private HashSet<ConfigId> m_unlockedHandbookEntries = new HashSet<ConfigId>();
		private HashSet<AIArchetype> m_unlockedHandbookCreatureEntries = new HashSet<AIArchetype>();

		private void Clear()
		{
			m_unlockedHandbookEntries.Clear();
			m_unlockedHandbookCreatureEntries.Clear();
		}

		/// <summary>
		/// Unlocks a handbook entry by ID. Prevents duplicate unlocks and dispatches <see cref="HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED"/>.
		/// </summary>
		public void UnlockHandbookEntry(ConfigId newEntryConfigId, HandbookTypeEnum handbookInfoType)
		{
			// The Creature type is rejected with an error and no state change, because creatures
			// are tracked by archetype rather than by config ID.
			if (handbookInfoType == HandbookTypeEnum.Creature)
			{
				Debug.LogError($"For Creature unlocks use UnlockHandbookCreatureEntry instead!");
				return;
			}
			
			// The event fires only when the ID was not already present, so unlocking the same ID
			// twice dispatches once.
			if (!m_unlockedHandbookEntries.Contains(newEntryConfigId))
			{
				m_unlockedHandbookEntries.Add(newEntryConfigId);
				// The event carries only the type, not the ID, so listeners learn which category
				// changed but not which entry.
				EventBus.Dispatch(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, handbookInfoType);
			}
		}
		
		/// <summary>
		/// Unlocks a handbook entry by <see cref="AIArchetype"/>.<br />
		/// Prevents duplicate unlocks and dispatches<see cref="HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED"/>.
		/// </summary>
		public void UnlockHandbookCreatureEntry(AIArchetype aiArchetype)
		{
			// Same rule as for config IDs. Only the first unlock of an archetype adds it and
			// dispatches with the Creature type.
			if (!m_unlockedHandbookCreatureEntries.Contains(aiArchetype))
			{
				m_unlockedHandbookCreatureEntries.Add(aiArchetype);
				EventBus.Dispatch(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, HandbookTypeEnum.Creature);
			}
		}

		/// <summary>
		/// Checks whether a given handbook entry has been unlocked.
		/// </summary>
		public bool HasUnlockedHandbookEntry(ConfigId handbookEntryId)
		{
			return m_unlockedHandbookEntries.Contains(handbookEntryId);
		}
		
		/// <summary>
		/// Checks whether a given handbook entry has been unlocked.
		/// </summary>
		public bool HasUnlockedHandbookCreatureEntry(AIArchetype aiArchetype)
		{
			return m_unlockedHandbookCreatureEntries.Contains(aiArchetype);
		}

		/// <summary>
		/// Serializes the current handbook state into a save object.
		/// </summary>
		public HandbookManagerSave SaveData()
		{
			// Returns the live sets, not copies, so unlocks made after saving also appear in this
			// save object.
			return new HandbookManagerSave()
			{
				UnlockedHandbookData = m_unlockedHandbookEntries,
				UnlockedHandbookCreatureData = m_unlockedHandbookCreatureEntries
			};
		}

		/// <summary>
		/// Loads handbook state from a save object, clearing and replacing current data.
		/// </summary>
		public void LoadData(HandbookManagerSave data)
		{
			// Clear runs first, so a set that is null in the save ends up empty instead of keeping
			// old entries.
			Clear();
			if (data.UnlockedHandbookData != null)
			{
				// Adopts the saved set itself, so later unlocks also change the save object's set.
				m_unlockedHandbookEntries = data.UnlockedHandbookData;
			}
			
			if (data.UnlockedHandbookCreatureData != null)
			{
				m_unlockedHandbookCreatureEntries = data.UnlockedHandbookCreatureData;
			}

			DebugLogUnlockedHandbookEntries();
			DebugLogTotalHandbookInfo();
		}
		
		#region DEBUG
		
		private void DebugLogUnlockedHandbookEntries()
		{
		}
		
		private void DebugLogTotalHandbookInfo()
		{
			// Fetches the configured entries for each category from the handbook configuration
			// singleton: creatures by subtype, equipment by slot, and all characters, companies,
			// tutorials and journals.
			var creatures = HandbookDataConfiguration.Instance.GetAllCreatureInfos(HandbookCreatureSubtype.Normal);
			var insects = HandbookDataConfiguration.Instance.GetAllCreatureInfos(HandbookCreatureSubtype.Insect);
			var anomalies = HandbookDataConfiguration.Instance.GetAllCreatureInfos(HandbookCreatureSubtype.Anomaly);
			var champions = HandbookDataConfiguration.Instance.GetAllCreatureInfos(HandbookCreatureSubtype.Champion);
			var bosses = HandbookDataConfiguration.Instance.GetAllCreatureInfos(HandbookCreatureSubtype.Boss);

			var pistols = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.PISTOL);
			var SMGs = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.RIFLE);
			var rifles = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.PRECISION);
			var lmgs = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.HEAVY);
			var launchers = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.LAUNCHER);
			var amors = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.ARMOR);
			var helmets = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.HELMET);
			var backpacks = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.BACKPACK);
			var artifacts = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.ARTIFACT);
			var accesories = HandbookDataConfiguration.Instance.GetAllEquipmentConfigs(HandbookEquipmentSubtype.ACCESSARY);

			var characters = HandbookDataConfiguration.Instance.GetAllCharacterConfigs(HandbookCharacterSubtype.All);

			var companies = HandbookDataConfiguration.Instance.GetAllCompanyConfigs(HandbookCompanySubtype.All);

			var tutorials = HandbookDataConfiguration.Instance.GetAllTutorialConfigs(HandbookTutorialSubtype.All);

			var journals = HandbookDataConfiguration.Instance.GetAllJournalConfigs(HandbookJournalSubtype.All);

		}
		#endregion

		protected override void OnDestroy()
		{
			// Clearing here also empties any save object that still shares these sets through
			// SaveData or LoadData.
			Clear();
		}
	}
}
