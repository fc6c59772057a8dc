/*
 * Turns authored base values into level- and rarity-scaled equipment numbers. Designers fill two
 * lists: a scale and exponent per stat, and a bonus per rarity. Before saving, both lists are
 * padded with a default entry for every enum value. After loading, they are copied into static
 * dictionaries that the static lookup methods read by key. GetAttributeValue instead adds a fixed
 * per-level increment read from Instance.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Game.Combat.Scripts.Equipment.Base;
using I2.Loc;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Game.Combat.Scripts.Equipment
{
    public class GlobalEquipmentConfig : SingletonScriptableObject<GlobalEquipmentConfig>
    {
        public const int MIN_LEVEL = 1;

        /// <summary>
        /// Static so that the static lookups need no instance. BuildMaps is the only thing that
        /// fills them, so they stay empty until the asset has been deserialized or saved.
        /// </summary>
        private static readonly Dictionary<StatKey, StatScaleData> m_statScale = new Dictionary<StatKey, StatScaleData>();
        private static readonly Dictionary<ItemRarity, RarityBonusData> m_rarityBonus = new Dictionary<ItemRarity, RarityBonusData>();

        [SerializeField] private List<StatScaleData> m_statScaleData = new List<StatScaleData>();

        [System.Serializable]
        public class StatScaleData
        {
            [SerializeField] private StatKey m_key;
            public StatKey Key => m_key;
            [SerializeField, Min(1)] private float m_scale = 1; 
            public float Scale => m_scale;
            [SerializeField, Min(0)] private float m_mode = 1;
            public float Mode => m_mode;

            public StatScaleData() {}
            public StatScaleData(StatKey key) => m_key = key;
            public StatScaleData(StatKey key, float scale, float mode)
            {
                m_key = key;
                m_scale = scale;
                m_mode = mode;
            }
        }

        [SerializeField] private List<RarityBonusData> m_rarityBonusData = new List<RarityBonusData>();

        [System.Serializable]
        private class RarityBonusData
        {
            [SerializeField] private ItemRarity m_key;
            public ItemRarity Key => m_key;
            [SerializeField, Min(0.01f)] private float m_bonus = 1f;
            public float Bonus => m_bonus;

            public RarityBonusData() {}
            public RarityBonusData(ItemRarity key) => m_key = key;
        }

        [SerializeField, Min(0)] private float m_attributeFixedMultiplier = 1;

        /// <summary>
        /// Floors the value plus one multiplier step per level above 1. For example, value 5, level
        /// 3 and multiplier 2 give 5 + 2·2 = 9. A level of 0 or below counts as level 1, and a
        /// non-positive value yields 0 at any level.
        /// </summary>
        public static int GetAttributeValue(float value, int level)
        {
            if (value <= 0)
                return 0;
            
            level = Mathf.Clamp(level, MIN_LEVEL, int.MaxValue);
            
            return Mathf.FloorToInt(value + (level - 1) * Instance.m_attributeFixedMultiplier);
        }
        
        public static float GetStatValue(float value, StatKey statKey, int level, ItemRarity rarityKey)
        {
            // Throws KeyNotFoundException when the key has no entry; padding the lists with every
            // enum value before saving is what provides the entries.
            var stat = m_statScale[statKey];
            return GetScaledValue(value, stat.Scale, stat.Mode, level, rarityKey);
        }
        
        public static float GetScaledValue(float value, float scaleValue, float scaleMode, int level, ItemRarity rarityKey)
        {
            level = Mathf.Clamp(level, MIN_LEVEL, int.MaxValue);

            // Example: scale 2, mode 1 and level 11 give 1 + 2·(0.1)^1 = 1.2, and with a rarity
            // bonus of 1.5 a value of 10 becomes 18. At level 1 the base is 0, so func is 1 for a
            // positive mode but 1 + scale when mode is 0, since 0^0 is 1.
            float func = 1 + scaleValue * Mathf.Pow((level - 1) * 0.01f, scaleMode);
            float bonus = m_rarityBonus[rarityKey].Bonus;

            return func * bonus * value;
        }
        
        /// <summary>
        /// Pads the lists before building the maps, so both the saved data and the maps hold every
        /// enum key.
        /// </summary>
        protected override void OnBeforeSerialize()
        {
            base.OnBeforeSerialize();
            UpdateStatsScale();
            UpdateRarityBonus();
            BuildMaps();
        }

        protected override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();
            BuildMaps();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each list must hold each
        /// key only once.
        /// </summary>
        private void BuildMaps()
        {
            m_rarityBonus.Clear();
            m_statScale.Clear();

            foreach (var rarity in m_rarityBonusData)
            {
                m_rarityBonus.Add(rarity.Key, rarity);
            }
            
            foreach (var stat in m_statScaleData)
            {
                m_statScale.Add(stat.Key, stat);
            }
        }

        /// <summary>
        /// Inserts a default entry for each enum value that has no entry in the list yet.
        /// </summary>
        private void UpdateStatsScale()
        {
            var stats = EnumTraits<StatKey>.Values;
            var count = stats.Count;
            for (int i = 0; i < count; i++)
            {
                var stat = stats[i];
                // Inserting at min(i, count) places the new entry near its enum position; when the
                // list is shorter than that, the entry is appended.
                if (!m_statScaleData.Exists(d => d.Key == stat))
                    m_statScaleData.Insert(Mathf.Min(i, m_statScaleData.Count), new StatScaleData(stat));
            }
        }
        
        private void UpdateRarityBonus()
        {
            var rarityTypes = EnumTraits<ItemRarity>.Values;
            var count = rarityTypes.Count;
            for (int i = 0; i < count; i++)
            {
                var rarity = rarityTypes[i];
                if (!m_rarityBonusData.Exists(d => d.Key == rarity))
                    m_rarityBonusData.Insert(Mathf.Min(i, m_rarityBonusData.Count), new RarityBonusData(rarity));
            }
        }
    }
}
