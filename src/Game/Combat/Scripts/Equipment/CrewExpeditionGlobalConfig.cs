/*
 * Holds global expedition tuning as a singleton asset: missions generated per day, the daily cap,
 * the minimum level a mission requires, localized mastery reward texts, and two lookup tables, one
 * for cost per item rarity and one for gear score modifier per equipment slot. Static properties
 * read the tables through Instance, so the singleton must be loaded before they are used.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Item;
using Oblelin.Game.Localization;
using Game.Combat.Scripts.Equipment.Base;
using I2.Loc;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Combat.Scripts.Equipment
{
    [CreateAssetMenu(menuName = "Oblelin/GlobalExpeditionConfig")]
    public class CrewExpeditionGlobalConfig : SingletonScriptableObject<CrewExpeditionGlobalConfig>
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the old field name when the
        /// asset is loaded.
        /// </summary>
        [FormerlySerializedAs("m_dailyMissionCount")]
        [SerializeField] private int m_dailyGenerateMissionCount = 1;

        public int DailyGenerateMissionCount => m_dailyGenerateMissionCount;

        [SerializeField] private int m_maxDailyMissionCount = 2;
        [OdinSerialize]
        public int MaxDailyMissionCount => m_maxDailyMissionCount;

        [SerializeField] private int m_minimumMissionRequiredLevel = 10;

        public int MinimumMissionRequiredLevel => m_minimumMissionRequiredLevel;


        [SerializeField] LocalizedString m_baseMasteryRewardDescription;
        public LocalizedString BaseMasteryRewardDescription => m_baseMasteryRewardDescription;
        
        [SerializeField] LocalizedString m_combatMasteryRewardDescription;
        public LocalizedString CombatMasteryRewardDescription => m_combatMasteryRewardDescription;

        [SerializeField] LocalizationStringParmPack m_baseMasteryDetailedDescription;
        public LocalizationStringParmPack BaseMasteryDetailedDescription => m_baseMasteryDetailedDescription;
        
        /// <summary>
        /// OdinSerialize is used because Unity's own serializer does not store dictionaries. If a
        /// rarity is missing from the authored table, an indexer lookup through RARITY_COST throws
        /// KeyNotFoundException.
        /// </summary>
        [OdinSerialize] private Dictionary<ItemRarity, float> m_rarityCost;
        public static IReadOnlyDictionary<ItemRarity, float> RARITY_COST => Instance.m_rarityCost;
        
        [OdinSerialize] private Dictionary<EquipmentSlot, float> m_equipmentGearScoreModifier;
        public static IReadOnlyDictionary<EquipmentSlot, float> EquipmentGearScoreModifier => Instance.m_equipmentGearScoreModifier;

        [SerializeField] private static float m_scanningTowerBonusFactorX = 10000;
        public static float ScanningTowerBonusFactorX => m_scanningTowerBonusFactorX; 
    }
}
