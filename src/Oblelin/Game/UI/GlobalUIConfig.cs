/*
 * A ScriptableObject asset, created from the asset menu, that holds UI presentation data keyed by
 * game enums: icons, localized names, colors, dialog entries and timing values. Lookups come in
 * two styles: a linear scan over a serialized pair array that matches on a key field, or direct
 * indexing into an array whose slots EnumArray lays out by enum value. Misses are handled
 * differently per method: some log an error and return null, empty or a new value, some return
 * white or default silently, and some return the first element. Status effects are resolved from
 * two dictionaries, checking the positive one first. The lookup methods only read the serialized
 * fields.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Character;
using Oblelin.Game.Dialog;
using Oblelin.Game.Interactions;
using Oblelin.Game.Interactions.InteractionRequirements;
using Oblelin.Game.Item;
using Oblelin.Game.Localization;
using Oblelin.Game.Production;
using Oblelin.Game.Research;
using Oblelin.Game.Storage;
using Oblelin.Game.WorldMap;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using I2.Loc;
using Sirenix.Serialization;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using ValueComparison = Oblelin.Game.Research.UnlockRequirement.ValueComparison;

namespace Oblelin.Game.UI
{
    [CreateAssetMenu(menuName = "Oblelin/Global UI Configuration")]
    public class GlobalUIConfig : SingletonScriptableObject<GlobalUIConfig>
    {
        #region Data Structs

        /// <summary>
        /// Pairs a game feature with its general info; GetGeneralInfoForGameFeature scans these by
        /// FeatureType.
        /// </summary>
        [System.Serializable]
        public struct GameFeatureGeneralInfoPack
        {
            public GeneralInfo       Info;
            public GameFeature FeatureType;
        }

        /// <summary>
        /// One icon per interaction type, searched by GetInteractionIcon; the first entry with a
        /// matching type wins.
        /// </summary>
        [System.Serializable]
        private struct InteractionUIPack
        {
            public InteractionType InteractionType;
            public Sprite          Icon;
        }

        /// <summary>
        /// Read by GetInteractionRequirementIcon, which returns the icon of the first entry whose
        /// RequirementType matches.
        /// </summary>
        [System.Serializable]
        private struct InteractionRequirementIconPair
        {
            public InteractionRequirementType RequirementType;
            public Sprite                     Icon;
        }

        /// <summary>
        /// One entry supplies both the icon and the localized name of a console type, so
        /// GetBuildingConsoleIcon and GetBuildingConsoleName always read the same first matching
        /// entry.
        /// </summary>
        [System.Serializable]
        private struct BuildingConsoleUIPack
        {
            public BuildingConsoleType ConsoleType;
            public Sprite              Icon;
            public LocalizedString     ConsoleName;
        }

        /// <summary>
        /// Shared by the three rarity lookups, which find the entry by RareityType and read the
        /// glow color, text color or name from it.
        /// </summary>
        [System.Serializable]
        private struct ItemRarityPair
        {
            public ItemRarity RareityType;
            public Color RarityGlowColor;
            public Color RarityTextColor;
            public LocalizedString RarityString;
        }

        [System.Serializable]
        private struct ItemTypePair
        {
            public ItemType    ItemType;
            public GeneralInfo TypeInfo;
        }

        /// <summary>
        /// The array of these is laid out by EnumArray, but every lookup searches on CategoryType
        /// instead of indexing, so each entry's CategoryType must be set to the slot it describes.
        /// </summary>
        [System.Serializable]
        private struct EquipmentCategoryDataPack
        {
            public EquipmentSlot   CategoryType;
            public LocalizedString CategoryName;
            public Sprite          CategoryIcon;
            public Sprite          TooltipIcon;
        }

        [System.Serializable]
        private struct StorateTypePair
        {
            public StorageType StorateType;
            public GeneralInfo TypeInfo;
        }

        [System.Serializable]
        private struct ValueComparisonTypePair
        {
            public ValueComparison Comparison;
            public LocalizedString Loc;
        }

        /// <summary>
        /// Value type of both status effect dictionaries; which dictionary holds an entry decides
        /// whether the effect is reported as positive.
        /// </summary>
        [System.Serializable]
        private struct StatusEffectInfoPack
        {
            public LocalizedString Name;
            public Sprite          Icon;
        }
        
        /// <summary>
        /// Returned by GetMasteryInfo; when no mastery matches, the default value has a null Icon
        /// and default localized strings.
        /// </summary>
        [System.Serializable]
        public struct MasteryInfo
        {
            public Sprite          Icon;
            public LocalizedString Name;
            public LocalizedString Description;
            public LocalizedString LevelPrompt;
        }

        #endregion
        
        /// <summary>
        /// Keys of the reward map; each value selects which icon, title and description a reward
        /// shows.
        /// </summary>
        public enum ActionConfigType
        {
            Items,
            Currency,
            UnlockCraftWeaponGear,
            UnlockCookingRecipe,
            UnlockWorldMapZone,
            UnlockEmployeeManagementConsole,
            UnlockCrewExpeditionConsole,
            UnlockBuildMode,
            UnlockResearchTreeResearches,
            UnlockResourceCollectionPoi,
            UnlockDilemmaPoi,
            Empty
        }

        public struct ActionConfigInformation
        {
            public Sprite                     Icon;
            public LocalizedString            Description;
            public LocalizedString            Title;
            public LocalizationStringParmPack ParamDescription;
        }
    
        /// <summary>
        /// The property hands out this same dictionary instance, so a change made through
        /// RewardIconMap is seen by every other reader of the asset.
        /// </summary>
        [SerializeField]
        private Dictionary<ActionConfigType, ActionConfigInformation> m_rewardIconMap;
        public Dictionary<ActionConfigType, ActionConfigInformation> RewardIconMap => m_rewardIconMap;
        
        [SerializeField]
        private float m_dialogPrintDelaySetting;
        public float DialogPrintDelaySetting => m_dialogPrintDelaySetting;

        [SerializeField]
        private float m_tooltipHoverDelay;
        public float TooltipHoverDelay => m_tooltipHoverDelay;

        [SerializeField]
        private UIWidget m_errorCursorTooltip;
        public UIWidget ErrorCursorTooltip => m_errorCursorTooltip;

        /// <summary>
        /// Scanned in order by GetGeneralInfoForGameFeature; a later entry with the same
        /// FeatureType as an earlier one is never reached.
        /// </summary>
        [SerializeField]
        private GameFeatureGeneralInfoPack[] m_gameFeatureGeneralInfoPacks;


        /// <summary>
        /// Linear scan that returns the first matching feature's info. On a miss it logs an error
        /// and returns a new, empty GeneralInfo, so callers still receive a value.
        /// </summary>
        public GeneralInfo GetGeneralInfoForGameFeature(GameFeature featureType)
        {
            for (int i = 0; i < m_gameFeatureGeneralInfoPacks.Length; i++)
            {
                if (m_gameFeatureGeneralInfoPacks[i].FeatureType == featureType)
                    return m_gameFeatureGeneralInfoPacks[i].Info;
            }
            Debug.LogError($"cant find general UI info for game feature {featureType}");
            return new GeneralInfo();
        }

        #region Production UI Partial

        /// <summary>
        /// Fixed named slots, one per kind of production building, chosen by GetProductionIcon.
        /// </summary>
        [System.Serializable]
        private struct ProductionIcons
        {
            public Sprite Crafting;
            public Sprite Canteen;
            public Sprite Research;
            public Sprite Recycler;
            public Sprite Farmhouse;
        }

        [SerializeField]
        private ProductionIcons m_productionIcons;

        /// <summary>
        /// The science lab check runs first, so a building carrying both ScienceLabComponent and
        /// ProductionBuildingComponent gets the Research icon. Cooking, Farming and Recycling map
        /// to their own icons and every other production type falls through to Crafting. A building
        /// with neither component returns null and logs nothing.
        /// </summary>
        public Sprite GetProductionIcon(Entity building)
        {
            if (ECS.Has<ScienceLabComponent>(building))
                return m_productionIcons.Research;

            if (ECS.Has<ProductionBuildingComponent>(building))
            {
                ProductionBuildingComponent productionComponent = ECS.Get<ProductionBuildingComponent>(building);

                return productionComponent.Type switch
                {
                    ProductionBuildingType.Cooking    => m_productionIcons.Canteen,
                    ProductionBuildingType.Farming    => m_productionIcons.Farmhouse,
                    ProductionBuildingType.Recycling  => m_productionIcons.Recycler,
                    _                                 => m_productionIcons.Crafting
                };
            }

            return null;
        }

        #endregion

        #region World Map Partial

        /// <summary>
        /// One sprite per point-of-interest type, placed by EnumArray so GetIconForPoI can fetch it
        /// by enum value.
        /// </summary>
        [EnumArray(typeof(PointOfInterestType))]
        [SerializeField]
        private Sprite[] m_poiIcons;


        public Sprite GetIconForPoI(PointOfInterestType type)
        {
            return EnumArray<PointOfInterestType>.GetValue(m_poiIcons, type);
        }

        #endregion

        #region Interaction Partial

        /// <summary>
        /// One localized name per interaction type, in the slot given by the enum's integer value.
        /// </summary>
        [EnumArray(typeof(InteractionType))]
        [Header("Interaction related")]
        [SerializeField]
        private LocalizedString[] m_interactionActionName;
        
        [SerializeField]
        private InteractionRequirementIconPair[] m_interactionRequirementIconPairs;

        [SerializeField]
        private BuildingConsoleUIPack[] m_buildingConsoleIconPairs;

        [SerializeField]
        private InteractionUIPack[] m_interactionIconPairs;


        /// <summary>
        /// The loop finds the slot whose index equals the enum's integer value, which makes it an
        /// index lookup that cannot throw. For example, a value of 2 with five entries returns
        /// entry 2, while a value of 7, or any negative value, ends the loop and yields an empty
        /// string.
        /// </summary>
        public string GetInteractionName(InteractionType interactionType)
        {
            for (int i = 0; i < m_interactionActionName.Length; i++)
            {
                if (i == (int)interactionType)
                    return m_interactionActionName[i];
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Returns the icon of the first matching requirement entry; a miss logs an error and
        /// returns null.
        /// </summary>
        public Sprite GetInteractionRequirementIcon(InteractionRequirementType requirementType)
        {
            for (int i = 0; i < m_interactionRequirementIconPairs.Length; i++)
            {
                if (m_interactionRequirementIconPairs[i].RequirementType == requirementType)
                    return m_interactionRequirementIconPairs[i].Icon;
            }

            Debug.LogError($"Can't find interaction requirement icon for {requirementType}");
            return null;
        }

        /// <summary>
        /// Scans the same array as GetBuildingConsoleName; a miss logs an error and returns null.
        /// </summary>
        public Sprite GetBuildingConsoleIcon(BuildingConsoleType consoleType)
        {
            for (int i = 0; i < m_buildingConsoleIconPairs.Length; i++)
            {
                if (m_buildingConsoleIconPairs[i].ConsoleType == consoleType)
                    return m_buildingConsoleIconPairs[i].Icon;
            }

            Debug.LogError($"Can't find building console icon for {consoleType}");
            return null;
        }

        /// <summary>
        /// Same scan as GetBuildingConsoleIcon but returns the localized name as a string; a miss
        /// logs an error and returns an empty string.
        /// </summary>
        public string GetBuildingConsoleName(BuildingConsoleType consoleType)
        {
            for (int i = 0; i < m_buildingConsoleIconPairs.Length; i++)
            {
                if (m_buildingConsoleIconPairs[i].ConsoleType == consoleType)
                    return m_buildingConsoleIconPairs[i].ConsoleName;
            }

            Debug.LogError($"Can't find building console name for {consoleType}");
            return string.Empty;
        }

        /// <summary>
        /// First entry whose InteractionType matches supplies the icon; a miss logs an error and
        /// returns null.
        /// </summary>
        public Sprite GetInteractionIcon(InteractionType interactionType)
        {
            for (int i = 0; i < m_interactionIconPairs.Length; i++)
            {
                if (m_interactionIconPairs[i].InteractionType == interactionType)
                    return m_interactionIconPairs[i].Icon;
            }

            Debug.LogError($"Can't find interaction icon for {interactionType}");
            return null;   
        }
        
        #endregion // Interaction Partial

        #region Interaction Unavailable

        [SerializeField]
        private Graph m_interactionUnavailableLiteDialog;
        public Graph InteractionUnavailableLiteDialog => m_interactionUnavailableLiteDialog;

        /// <summary>
        /// Dialog entry shown when an interaction cannot be used, one slot per interaction type by
        /// enum value.
        /// </summary>
        [EnumArray(typeof(InteractionType))]
        [SerializeField]
        private LiteDialogEntry[] m_interactionUnavailableDialogEntry;

        [SerializeField]
        private LiteDialogActor m_interactionUnavailableDialogActor;
        public LiteDialogActor InteractionUnavailableDialogActor => m_interactionUnavailableDialogActor;
        
        /// <summary>
        /// Uses the same index-matching loop as GetInteractionName, so an enum value outside the
        /// array gives a new, empty LiteDialogEntry instead of throwing.
        /// </summary>
        public LiteDialogEntry GetInteractionUnavaliableDialogEntry(InteractionType interactionType)
        {
            for (int i = 0; i < m_interactionUnavailableDialogEntry.Length; i++)
            {
                if (i == (int)interactionType)
                {
                    return m_interactionUnavailableDialogEntry[i];
                }
            }

            return new LiteDialogEntry();
        }

        #endregion // Interaction Unavailable Partial

        #region Attribute UI

        /// <summary>
        /// Upper bound for character attribute values, exposed as AttributeMaxValue.
        /// </summary>
        [SerializeField]
        private float m_attributeMaxValue;

        public float AttributeMaxValue => m_attributeMaxValue;

        [SerializeField]
        [EnumArray(typeof(CharacterAttribute))]
        private GeneralInfo[] m_baseAttributeInfoPair;

        /// <summary>
        /// Indexes directly by the attribute's integer value, so the array must have a slot for
        /// every attribute; a value at or past the end throws.
        /// </summary>
        public Sprite GetBaseAttributeIcon(CharacterAttribute attribute)
        {
            return m_baseAttributeInfoPair[(int)attribute].Icon;
        }
        
        /// <summary>
        /// Same direct indexing as GetBaseAttributeIcon, returning the whole info instead of only
        /// its icon.
        /// </summary>
        public GeneralInfo GetBaseAttributeInfo(CharacterAttribute attribute)
        {
            return m_baseAttributeInfoPair[(int)attribute];
        }

        #endregion // Attribute ui Partial

        #region Mastery UI Partial
        [EnumArray(typeof(NonCombatMasteryType))]
        [SerializeField]
        private MasteryInfo[] m_nonCombatMasteryIcons;
        [EnumArray(typeof(WeaponType))]
        [SerializeField]
        private MasteryInfo[] m_weaponMasteryIcons;

        /// <summary>
        /// Weapon and non-combat masteries each read their own array, laid out by EnumArray. Any
        /// other enum, or a value outside its array, gives an empty info.
        /// </summary>
        public MasteryInfo GetMasteryInfo(System.Enum mastery)
        {
            switch (mastery)
            {
                case WeaponType weaponType:
                    return EnumArray<WeaponType>.GetValue(m_weaponMasteryIcons, weaponType);
                case NonCombatMasteryType nonCombatMasteryType:
                    return EnumArray<NonCombatMasteryType>.GetValue(m_nonCombatMasteryIcons, nonCombatMasteryType);
                default:
                    return default;
            }
        }
        #endregion // Mastery ui Partial

        #region Item Related UI

        /// <summary>
        /// Ordered list of item type groups; both group lookups take the first group that
        /// qualifies.
        /// </summary>
        [SerializeField]
        private List<ItemTypeFlagsGroup> m_defaultItemTypeUIGroup;

        public IReadOnlyList<ItemTypeFlagsGroup> DefaultItemTypeUIGroup => m_defaultItemTypeUIGroup;

        /// <summary>
        /// Returns the first group whose Contains accepts the item type, or a default group when
        /// none does.
        /// </summary>
        private ItemTypeFlagsGroup GetItemTypeOwnerGroup(ItemType itemType)
        {
            ItemTypeFlagsGroup groupData = default;

            for (int i = 0; i < m_defaultItemTypeUIGroup.Count; i++)
            {
                groupData = m_defaultItemTypeUIGroup[i];

                if (groupData.Contains(itemType))
                {
                    return groupData;
                }
            }

            return default;
        }

        /// <summary>
        /// Searched by rarity in each of the three rarity lookups below.
        /// </summary>
        [SerializeField]
        private ItemRarityPair[] m_itemRarityColorPairs;
        
        /// <summary>
        /// The sufficient and insufficient border, background and text colors are separate fields,
        /// so each state's look is set independently.
        /// </summary>
        [SerializeField]
        private Color m_itemCostInsufficientBorderColor;

        public Color ItemCostInsufficientBorderColor => m_itemCostInsufficientBorderColor;

        [SerializeField]
        private Color m_itemCostInsufficientBackgroundColor;

        public Color ItemCostInsufficientBackgroundColor => m_itemCostInsufficientBackgroundColor;

        [SerializeField]
        private Color m_itemCostSufficientBorderColor;

        public Color ItemCostSufficientBorderColor => m_itemCostSufficientBorderColor;

        [SerializeField]
        private Color m_itemCostSufficientBackgroundColor;

        public Color ItemCostSufficientBackgroundColor => m_itemCostSufficientBackgroundColor;

        [SerializeField]
        private Color m_itemSufficientTextColor;

        public Color ItemSufficientTextColor => m_itemSufficientTextColor;

        [SerializeField]
        private Color m_itemCostInsufficientTextColor;

        public Color ItemCostInsufficientTextColor => m_itemCostInsufficientTextColor;

        [SerializeField]
        private ItemTypePair[] m_itemTypeUIInfoPairs;

        [SerializeField]
        private StorateTypePair[] m_storageTypeInPairs;
        
        [SerializeField]
        private ValueComparisonTypePair[] m_valueComparisonTypePairs;



        /// <summary>
        /// Unlike GetItemTypeOwnerGroup, this matches a group only when its TypeMasks compares
        /// equal with == to the whole mask given, not when the group contains a type. A mask
        /// carrying two flags therefore finds only a group whose TypeMasks is exactly those two
        /// flags. groupData is overwritten each pass and reset to default when nothing matches.
        /// </summary>
        public bool TryGetItemTypeOwnerGroup(ItemTypeMask itemTypeMasks, out ItemTypeFlagsGroup groupData)
        {
            for (int i = 0; i < m_defaultItemTypeUIGroup.Count; i++)
            {
                groupData = m_defaultItemTypeUIGroup[i];

                if (groupData.TypeMasks == itemTypeMasks)
                {
                    return true;
                }
            }

            groupData = default;
            return false;
        }

        /// <summary>
        /// A negative index from FindIndex is treated as no match; an unlisted rarity then gets
        /// white text rather than an error.
        /// </summary>
        public Color GetItemRarityTextColor(ItemRarity itemRarity)
        {
            int pairIndex = IEnumerableExtensions.FindIndex(m_itemRarityColorPairs, pair => pair.RareityType == itemRarity);
            if (pairIndex <= -1)
                return Color.white;
            
            return m_itemRarityColorPairs[pairIndex].RarityTextColor;
        }

        /// <summary>
        /// Same search as GetItemRarityTextColor; an unlisted rarity glows white.
        /// </summary>
        public Color GetItemRarityGlowColor(ItemRarity itemRarity)
        {
            int pairIndex = IEnumerableExtensions.FindIndex(m_itemRarityColorPairs, pair => pair.RareityType == itemRarity);
            if (pairIndex <= -1)
                return Color.white;
            
            return m_itemRarityColorPairs[pairIndex].RarityGlowColor;
        }
        
        /// <summary>
        /// An unlisted rarity yields a new, empty LocalizedString.
        /// </summary>
        public LocalizedString GetItemRarityNameLocString(ItemRarity itemRarity)
        {
            int pairIndex = IEnumerableExtensions.FindIndex(m_itemRarityColorPairs, pair => pair.RareityType == itemRarity);
            if (pairIndex <= -1)
                return new LocalizedString();

            return m_itemRarityColorPairs[pairIndex].RarityString;
        }
        

        /// <summary>
        /// First pair with a matching item type supplies the info; otherwise a new, empty
        /// GeneralInfo is returned.
        /// </summary>
        public GeneralInfo GetItemTypeInfo(ItemType itemType)
        {
            int pairIndex = IEnumerableExtensions.FindIndex(m_itemTypeUIInfoPairs, pair => pair.ItemType == itemType);
            if (pairIndex <= -1)
                return new GeneralInfo();
            
            return m_itemTypeUIInfoPairs[pairIndex].TypeInfo;
        }

        /// <summary>
        /// Same pattern for storage types: first match or a new, empty GeneralInfo.
        /// </summary>
        public GeneralInfo GetStorageTypeInfo(StorageType storateType)
        {
            int pairIndex = IEnumerableExtensions.FindIndex(m_storageTypeInPairs, pair => pair.StorateType == storateType);
            if (pairIndex <= -1)
                return new GeneralInfo();
            
            return m_storageTypeInPairs[pairIndex].TypeInfo;
        }

        /// <summary>
        /// Gives the localized wording for a comparison; an unlisted comparison yields a new, empty
        /// LocalizedString.
        /// </summary>
        public LocalizedString GetComparisonTypeLoc(ValueComparison comparison)
        {
            int pairIndex = IEnumerableExtensions.FindIndex(m_valueComparisonTypePairs, pair => pair.Comparison == comparison);
            if (pairIndex <= -1)
                return new LocalizedString();
            
            return m_valueComparisonTypePairs[pairIndex].Loc;
        }
        #endregion // Item Related UI Partial

        #region Equipments UI Partial

        /// <summary>
        /// Shared by the three equipment lookups, which all fall back to element 0 when no entry's
        /// CategoryType matches.
        /// </summary>
        [SerializeField]
        [EnumArray(typeof(EquipmentSlot))]
        private EquipmentCategoryDataPack[] m_equipmentCategoryDataPacks;

        /// <summary>
        /// An unmatched slot shows the first entry's name, so the array needs at least one entry
        /// for the fallback to index.
        /// </summary>
        public LocalizedString GetEquipmentCategoryName(EquipmentSlot type)
        {
            int index = m_equipmentCategoryDataPacks.FindIndex(pair => pair.CategoryType == type);

            if (index <= -1)
                return m_equipmentCategoryDataPacks[0].CategoryName;
            return m_equipmentCategoryDataPacks[index].CategoryName;
        }

        /// <summary>
        /// Same search and element-0 fallback as GetEquipmentCategoryName, returning the category
        /// icon.
        /// </summary>
        public Sprite GetEquipmentCategoryIcon(EquipmentSlot type)
        {
            int index = m_equipmentCategoryDataPacks.FindIndex(pair => pair.CategoryType == type);

            if (index <= -1)
                return m_equipmentCategoryDataPacks[0].CategoryIcon;
            return m_equipmentCategoryDataPacks[index].CategoryIcon;
        }
        
        /// <summary>
        /// Same search and fallback again, returning the icon used in tooltips.
        /// </summary>
        public Sprite GetEquipmentTooltipIcon(EquipmentSlot type)
        {
            int index = m_equipmentCategoryDataPacks.FindIndex(pair => pair.CategoryType == type);

            if (index <= -1)
                return m_equipmentCategoryDataPacks[0].TooltipIcon;
            return m_equipmentCategoryDataPacks[index].TooltipIcon;
        }
        
        #endregion // Equipments UI Partial

        #region BattleUI, CodexUI, InventoryUI Partial

        #region Skill Related

        [SerializeField]
        private Sprite m_skillCategoryIcon;

        public Sprite SkillCategoryIcon => m_skillCategoryIcon;

        /// <summary>
        /// One localized name per skill slot, laid out by EnumArray and read by plain integer
        /// index.
        /// </summary>
        [SerializeField]
        [EnumArray(typeof(SkillSlot))]
        private LocalizedString[] m_skillCategoryNames;

        /// <summary>
        /// Any negative index maps to the first name, so -1 returns entry 0 and 2 returns entry 2;
        /// an index at or past the array length throws.
        /// </summary>
        public LocalizedString GetSkillCategoryName(int type)
        {
            if (type <= -1)
                return m_skillCategoryNames[0];
            return m_skillCategoryNames[type];
        }
        #endregion // Skill Related
        
        #region  Weapon Related
        /// <summary>
        /// Tooltip icons laid out by weapon type; read by plain integer index in
        /// GetWeaponTooltipIcon.
        /// </summary>
        [EnumArray(typeof(WeaponType))]
        [SerializeField]
        private Sprite[] m_weaponTooltipIcons;
        
        /// <summary>
        /// Negative values fall back to the first icon; other values index directly and must be
        /// below the array length.
        /// </summary>
        public Sprite GetWeaponTooltipIcon(int type)
        {
            if (type <= -1)
                return m_weaponTooltipIcons[0];
            return m_weaponTooltipIcons[type];
        }
        #endregion  // Weapon Related
        #endregion

        #region Character UI

        /// <summary>
        /// Character-specific UI settings kept in a separate config and exposed through Character.
        /// </summary>
        [SerializeField]
        private CharacterUIConfig m_characterConfig;
        public CharacterUIConfig Character => m_characterConfig;
        #endregion

        #region Status Effects Partial

        /// <summary>
        /// Marked OdinSerialize because Unity's own serializer does not store Dictionary fields;
        /// the positive and negative maps together cover the status effects that have UI data.
        /// </summary>
        [OdinSerialize]
        private Dictionary<StatusEffectType, StatusEffectInfoPack> m_positiveStatusEffectData;
        [OdinSerialize]
        private Dictionary<StatusEffectType, StatusEffectInfoPack> m_negativeStatusEffectData;
        
        /// <summary>
        /// The outs are cleared first so a miss returns false with a default name, a null icon and
        /// isPositive false. The positive map is checked before the negative one, so a type listed
        /// in both is reported as positive. Each hit reads the dictionary twice to fill the name
        /// and the icon.
        /// </summary>
        public bool TryGetStatusEffectData(StatusEffectType type, out LocalizedString statusEffectName, out Sprite statusEffectIcon, out bool isPositive)
        {
            statusEffectName = default;
            statusEffectIcon = null;
            isPositive = false;
            
            if (m_positiveStatusEffectData.ContainsKey(type))
            {
                statusEffectName = m_positiveStatusEffectData[type].Name;
                statusEffectIcon = m_positiveStatusEffectData[type].Icon;
                
                isPositive = true;
                return true;
            }

            if (m_negativeStatusEffectData.ContainsKey(type))
            {
                statusEffectName = m_negativeStatusEffectData[type].Name;
                statusEffectIcon = m_negativeStatusEffectData[type].Icon;
                
                isPositive = false;
                return true;
            }
            return false;
        }
        #endregion

    }
}
