/*
 * Builds the small metadata struct stored under the "meta" entry from the player entity and the
 * singletons. The struct round-trips through JSON with a 512-byte starting capacity and needs no
 * restore step.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Phase;
using Oblelin.Game.Utility;
using Game.Character.Scripts.Level;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
	/// <summary>
	/// Serializer for the file "meta"
	/// Contains a byte structure with meta data for fast player info
	/// </summary>
	public class MetaDataEntrySerializer : ISaveFileEntrySerializer
	{
        private SavefileMetaData m_value;

		// ReSharper disable once UnusedMember.Local
		[RuntimeInitializeOnLoadMethod]
		private static void Setup()
		{
			SaveFileStructure.Add(SaveFileStructure.METADATA_ENTRY_NAME, new MetaDataEntrySerializer());
		}

        /// <summary>
        /// SavefileMetaData is a struct, so the setter writes into m_value itself.
        /// </summary>
        public bool IsBeforeNextDay { get { return m_value.IsBeforeNextDay; } set { m_value.IsBeforeNextDay = value; } }
        public SavefileMetaData Value => m_value;
        object ISaveFileEntrySerializer.Value => m_value;

        public void Clear()
		{
			m_value = default;
		}

		public void CollectData()
		{
			var playerEntity = Singleton<GameData>.Instance.PlayerEntity;

			// Version 5 is non-zero, so the game data entry takes the newer path for these saves.
			// IsBeforeNextDay starts false and can be set later through the property above.
			m_value = new SavefileMetaData
			{
				Version = 5,
				Created = System.DateTime.Now,
				PlaytimeDurationSec = Time.realtimeSinceStartup,
				IsBeforeNextDay = false,
				SaveSlotIndex = Singleton<SaveManager>.Instance.SaveSlotIndex,
				DayCount = ECS.GetExistingSystem<DaySystem>().CurrentDay,
                Money = MoneyHelper.CurrentMoney,
                PlayerName = ECS.GetObject<EntityNameComponent>(playerEntity).Name,
				CurrentPromotion = Singleton<PromotionManager>.Instance.CurentPromotionLevelData.PromotionConfig.Id,
                Level = ECS.GetObject<BaseLevelData>(playerEntity).Level
			};
		}

        // nothing todo post deserialization
        Task ISaveFileEntrySerializer.RestoreData() => Task.CompletedTask;

        public void Deserialize(byte[] bytes)
        {
            SaveFileStructure.Deserialize(bytes, out m_value);
        }

        public byte[] Serialize()
        {
            return SaveFileStructure.Serialize(m_value, 512);
        }

		public ISaveFileEntrySerializer Copy() => new MetaDataEntrySerializer();
	}
}
