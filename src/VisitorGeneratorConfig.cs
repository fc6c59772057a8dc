/*
 * Singleton asset of settings for generating visitors, exposed mostly as read-only properties,
 * plus helpers that pick random appearance parts and equipment. Hair and head styles are kept per
 * gender in containers, and each container's part list can be pruned to the part type it declares.
 * GetHairStyle and GetHeadStyle both go through one helper, which picks the male or female
 * container and takes a random part and color scheme from it. Set configs are chosen at random per
 * character attribute, with a shared fallback list for attributes that have none. OnValidate
 * refreshes each class entry in the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Oblelin.Engine.Database;
using Oblelin.Engine.Tooling;
using Oblelin.Game.Character;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Game.Dialog;
using Oblelin.Game.Item;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.General.Scripts.CharacterCustomization.Runtime;
using Game.Visitor.Scripts.Generator;
using Sirenix.OdinInspector;
using Random = UnityEngine.Random;

[CreateAssetMenu(menuName = "Oblelin/Visitor/VisitorGeneratorConfig")]
public class VisitorGeneratorConfig : SingletonScriptableObject<VisitorGeneratorConfig>
{
    [SerializeField]
    private AssetReference m_prefab;

    [SerializeField]
    private LiteDialogActor m_liteDialogActor;

    [SerializeField]
    private float m_masteryOffset;

    [SerializeField]
    private int m_foodPreferenceCount;

    [SerializeField]
    private int m_shopItemPreferenceCount;

    [SerializeField]
    private int m_wealthPerLevel;

    [SerializeField] 
    private WeaponMasteryConfig m_weaponMasteryConfig;

    [SerializeField] 
    private NonCombatMasteryConfig m_nonCombatMasteryConfig;

    [SerializeField] 
    private LevelDataConfig m_levelConfig;

    [SerializeField] 
    private float m_levelReduction;

    [SerializeField] 
    private int m_levelDeviation;

    [SerializeField] 
    private SkillTreeConfig m_skillTreeConfig;

    [SerializeField] 
    private CombatStatsConfig m_combatStatsConfig;

    [SerializeField] 
    private DebugCharacterStatusUI m_debugStatusUIPrefab;

    /// <summary>
    /// Defaults to an empty array so the pool is never null on a new asset. Callers see it only as
    /// a read-only collection.
    /// </summary>
    [SerializeField] 
    private MerchantConfig[] m_merchantsSpawnPool = Array.Empty<MerchantConfig>();
    
    [SerializeField] 
    private Dictionary<CharacterClass, CharacterClassData> m_characterclassData;
    
    [SerializeField]
    private HairStyleContainer m_maleHairStyle;

    [SerializeField]
    private HairStyleContainer m_femaleHairStyle;

    [SerializeField]
    private HeadStyleContainer m_maleHeadStyle;

    [SerializeField]
    private HeadStyleContainer m_femaleHeadStyle;
    
    [SerializeField]
    private Dictionary<CharacterAttribute, CustomizationSetConfig[]> m_setConfigs = new();

    [SerializeField]
    private CustomizationSetConfig[] m_fallbackSetConfigs;
    
    [SerializeField] 
    private Sprite m_defaultIcon;

    [SerializeField] 
    private Dictionary<CharacterClass, ProficiencyType[]> m_proficienciesPerClass;

    /// <summary>
    /// The EnumArray attribute pairs each entry with a VisitorRarityType value.
    /// </summary>
    [SerializeField, EnumArray(typeof(VisitorRarityType))] 
    private int[] m_proficiencyCountPerRarity;

    [SerializeField] 
    private Dictionary<CharacterClass, JobPreferenceSettings> m_jobPreference;

    [SerializeField] 
    private PreferredFoodItemContainer m_preferredFoodItems;

    [SerializeField] 
    private PreferredSellItemContainer m_preferredSellItems;

    [SerializeField]
    private List<EquipmentItemConfig> m_weaponsPool;

    public AssetReference Prefab => m_prefab;

    public LiteDialogActor LiteDialogActor => m_liteDialogActor;

    public float MasteryOffset => m_masteryOffset;

    public int FoodPreferenceCount => m_foodPreferenceCount;

    public int ShopItemPreferenceCount => m_shopItemPreferenceCount;

    public int WealthPerLevel => m_wealthPerLevel;

    public WeaponMasteryConfig WeaponMasteryConfig => m_weaponMasteryConfig;

    public NonCombatMasteryConfig NonCombatMasteryConfig => m_nonCombatMasteryConfig;

    public LevelDataConfig LevelDataConfig => m_levelConfig;
    public float LevelReduction => m_levelReduction;
    public int LevelDeviation => m_levelDeviation;

    public SkillTreeConfig SkillTreeConfig => m_skillTreeConfig;

    public CombatStatsConfig CombatStatsConfig => m_combatStatsConfig;

    public DebugCharacterStatusUI DebugStatusUIPrefab => m_debugStatusUIPrefab;

    public IReadOnlyCollection<MerchantConfig> MerchantsSpawnPool => m_merchantsSpawnPool;

    public Dictionary<CharacterClass, CharacterClassData> CharacterClassData => m_characterclassData;

    public Sprite DefaultIcon => m_defaultIcon;

    public Dictionary<CharacterClass, ProficiencyType[]> ProficienciesPerClass => m_proficienciesPerClass;

    public int[] ProficiencyCountPerRarity => m_proficiencyCountPerRarity;

    public Dictionary<CharacterClass, JobPreferenceSettings> JobPreference => m_jobPreference;

    public PreferredFoodItemContainer PreferredFoodItems => m_preferredFoodItems;
    public PreferredSellItemContainer PreferredSellItems => m_preferredSellItems;
    
    public List<EquipmentItemConfig> WeaponsPool => m_weaponsPool;

    /// <summary>
    /// Per-class job settings, keyed by CharacterClass in the job preference dictionary.
    /// </summary>
    [Serializable]
    public struct JobPreferenceSettings
    {
        public int JobPreferenceCount;
        public JobSlotConfig[] JobSlots;
    }

    /// <summary>
    /// Base for the style containers. Each subclass fixes the part type its part list is meant to
    /// hold.
    /// </summary>
    [Serializable]
    private abstract class StyleContainer
    {
        [SerializeField]
        private List<CustomizationPartConfig> m_partConfigs;

        [SerializeField]
        private List<CustomizationColorSchemeConfig> m_colorSchemeConfigs;

        protected abstract CustomizationPartType Type { get; }

        public IReadOnlyList<CustomizationPartConfig> PartConfigs => m_partConfigs;
        public IReadOnlyList<CustomizationColorSchemeConfig> ColorSchemeConfigs => m_colorSchemeConfigs;

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries not yet visited. It drops null
        /// entries and parts of another type, then reports whether any remain. For a hair container
        /// holding [hair, null, head], index 2 and then index 1 are removed, leaving [hair] and
        /// returning true.
        /// </summary>
        protected virtual bool ValidatePartConfigs()
        {
            for (int i = m_partConfigs.Count - 1; i >= 0; i--)
            {
                var partConfig = m_partConfigs[i];

                if (partConfig == null || partConfig.Type != Type)
                {
                    m_partConfigs.RemoveAt(i);
                }
            }

            return m_partConfigs.Count > 0;
        }

        /// <summary>
        /// Prunes the color schemes backwards in the same way but drops only null entries. Returns
        /// false when the list ends up empty.
        /// </summary>
        protected virtual bool ValidateColorSchemesConfigs()
        {
            for (int i = m_colorSchemeConfigs.Count - 1; i >= 0; i--)
            {
                if (m_colorSchemeConfigs[i] == null)
                {
                    m_colorSchemeConfigs.RemoveAt(i);
                }
            }

            return m_colorSchemeConfigs.Count > 0;
        }
    }
    
    [Serializable]
    private class HairStyleContainer : StyleContainer
    {
        /// <summary>
        /// Fixes HAIR as the type that ValidatePartConfigs keeps in hair containers.
        /// </summary>
        protected override CustomizationPartType Type { get; } = CustomizationPartType.HAIR;
    }

    [Serializable]
    private class HeadStyleContainer : StyleContainer
    {
        /// <summary>
        /// Fixes HEAD as the part type kept in head containers.
        /// </summary>
        protected override CustomizationPartType Type { get; } = CustomizationPartType.HEAD;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so each index falls between 0 and
    /// Count - 1. Both lists of the chosen container must hold at least one entry, because an empty
    /// list gives index 0 and the indexer throws.
    /// </summary>
    private static void GetStyleData(StyleContainer male, StyleContainer female, Gender gender,
        out CustomizationPartConfig partConfig, out CustomizationColorSchemeConfig colorSchemeConfig)
    {
        switch (gender)
        {
            case Gender.Male:
                partConfig = male.PartConfigs[Random.Range(0, male.PartConfigs.Count)];
                colorSchemeConfig = male.ColorSchemeConfigs[Random.Range(0, male.ColorSchemeConfigs.Count)];
                break;

            case Gender.Female:
                partConfig = female.PartConfigs[Random.Range(0, female.PartConfigs.Count)];
                colorSchemeConfig = female.ColorSchemeConfigs[Random.Range(0, female.ColorSchemeConfigs.Count)];
                break;

            // A gender other than Male or Female has no style container, so it throws.
            default:
                throw new ArgumentOutOfRangeException(nameof(gender), gender, null);
        }
    }

    public void GetHairStyle(Gender gender, out CustomizationPartConfig partConfig,
        out CustomizationColorSchemeConfig colorSchemeConfig)
    {
        GetStyleData(m_maleHairStyle, m_femaleHairStyle, gender, out partConfig, out colorSchemeConfig);
    }

    public void GetHeadStyle(Gender gender, out CustomizationPartConfig partConfig,
        out CustomizationColorSchemeConfig colorSchemeConfig)
    {
        GetStyleData(m_maleHeadStyle, m_femaleHeadStyle, gender, out partConfig, out colorSchemeConfig);
    }

    /// <summary>
    /// An attribute with no entry, or with an empty array, uses the fallback list. For example, an
    /// attribute mapped to three configs returns one of indices 0 to 2. An unmapped attribute picks
    /// from m_fallbackSetConfigs, which must then be non-empty.
    /// </summary>
    public CustomizationSetConfig GetSetConfig(CharacterAttribute attribute)
    {
        if (m_setConfigs.ContainsKey(attribute) && m_setConfigs[attribute].Length > 0)
        {
            var configs = m_setConfigs[attribute];
            var randomIndex = Random.Range(0, configs.Length);
            return configs[randomIndex];
        }

        var fallbackIndex = Random.Range(0, m_fallbackSetConfigs.Length);
        return m_fallbackSetConfigs[fallbackIndex];
    }

    /// <summary>
    /// Makes a uniform pick from the weapons pool, so the pool must not be empty.
    /// </summary>
    public EquipmentItemConfig GetRandomWeapon()
    {
        return m_weaponsPool[Random.Range(0, m_weaponsPool.Count)];
    }

    /// <summary>
    /// Lists every EquipmentItemConfig in the object database that counts as a weapon, as dropdown
    /// entries labelled with the asset name.
    /// </summary>
    private static IEnumerable GetAllWeapons()
    {
        return ObjectDatabase.Instance.GetObjectsList<EquipmentItemConfig>()
            .Where(item => item.IsWeapon())
            .Select(x => new ValueDropdownItem(x.name, x));
    }

    /// <summary>
    /// Unity calls this in the editor when the asset is loaded or edited. Each character class
    /// entry is revalidated and refreshed through its own data.
    /// </summary>
    private void OnValidate()
    {
        foreach (var classData in m_characterclassData)
        {
            classData.Value.ValidateAndRefresh();
        }
    }
}
