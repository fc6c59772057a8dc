/*
 * Holds the build-mode category UI settings as a singleton asset: an ordered category list and one
 * display pack (icon, localized name and description) per category. The static helpers reach the
 * asset through Instance to look up a pack, and they map between the UI Category enum and
 * BuildingGroupType in both directions. The mapping goes by name through switches, not by numeric
 * cast, so nine categories map one-to-one. Foundation, CleanUp, Deconstruct, ReLocation and All
 * have no building group.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Building;
using Sirenix.OdinInspector;
using UnityEngine;
using BuildCategory = Oblelin.Game.Building.BuildingGroupType;

namespace Oblelin.Game.UI
{
    [CreateAssetMenu(
        fileName = "Build Mode UI Config",
        menuName = "Oblelin/UI/Build Mode UI Config"
    )]
    public class BasePlanningUIConfig : SingletonScriptableObject<BasePlanningUIConfig>
    {
        /// <summary>
        /// The category order as set in the inspector. BuildingGroupOrder exposes this same array
        /// through a read-only interface.
        /// </summary>
        [SerializeField]
        private Category[] m_buildingGroupConfigs;

        public System.Collections.Generic.IReadOnlyList<Category> BuildingGroupOrder =>
            m_buildingGroupConfigs;

        /// <summary>
        /// The per-category display packs that GetCategoryUIPack searches.
        /// </summary>
        [SerializeField]
        private CategoryUIPack[] m_categoryUIPackArray;
        public System.Collections.Generic.IReadOnlyList<CategoryUIPack> BuildingCategoryUIPack =>
            m_categoryUIPackArray;

        /// <summary>
        /// Finds a pack with a linear scan and returns the first entry whose CategoryType matches,
        /// so a later duplicate is never reached.
        /// </summary>
        public static CategoryUIPack GetCategoryUIPack(Category categoryType)
        {
            System.Collections.Generic.IReadOnlyList<CategoryUIPack> categoryUIPack =
                Instance.BuildingCategoryUIPack;

            for (int i = 0; i < categoryUIPack.Count; i++)
            {
                CategoryUIPack config = categoryUIPack[i];
                if (config.CategoryType == categoryType)
                {
                    return config;
                }
            }
            // On a miss this logs an error and returns a default struct: null icon, default
            // localized strings, and CategoryType 0, which is Operation.
            Debug.LogError("cant find category UI pack for catefory type " + categoryType);
            return default(CategoryUIPack);
        }

        /// <summary>
        /// Returns false for the UI-only categories (Foundation, CleanUp, Deconstruct, ReLocation,
        /// All) and for any unnamed value.
        /// </summary>
        public static bool TryConvertToBuildingGroupType(
            Category uiCategory,
            out BuildingGroupType buildingGroupType
        )
        {
            switch (uiCategory)
            {
                case Category.Operation:
                    buildingGroupType = BuildingGroupType.Operation;
                    return true;

                case Category.Energy:
                    buildingGroupType = BuildingGroupType.Energy;
                    return true;

                case Category.Housing:
                    buildingGroupType = BuildingGroupType.Housing;
                    return true;

                case Category.Amenities:
                    buildingGroupType = BuildingGroupType.Amenities;
                    return true;

                case Category.Commerce:
                    buildingGroupType = BuildingGroupType.Commerce;
                    return true;

                case Category.Production:
                    buildingGroupType = BuildingGroupType.Production;
                    return true;

                case Category.Decoration:
                    buildingGroupType = BuildingGroupType.Decoration;
                    return true;

                case Category.Resource:
                    buildingGroupType = BuildingGroupType.Resource;
                    return true;

                case Category.Combat:
                    buildingGroupType = BuildingGroupType.Combat;
                    return true;

                // Even when the method returns false, the out value must be assigned, so Operation
                // is used. Check the return value before using it.
                default:
                    buildingGroupType = BuildingGroupType.Operation;
                    return false;
            }
        }

        /// <summary>
        /// Maps a building group to its UI category. The group is always treated as convertible, so
        /// there is no bool result.
        /// </summary>
        public static Category ConvertCategory(BuildCategory category)
        {
            // Operation is the fallback for any group value not listed below.
            Category convertedCategory = Category.Operation;
            switch (category)
            {
                case BuildCategory.Operation:
                    convertedCategory = Category.Operation;
                    break;

                case BuildCategory.Energy:
                    convertedCategory = Category.Energy;
                    break;

                case BuildCategory.Housing:
                    convertedCategory = Category.Housing;
                    break;

                case BuildCategory.Amenities:
                    convertedCategory = Category.Amenities;
                    break;

                case BuildCategory.Commerce:
                    convertedCategory = Category.Commerce;
                    break;

                case BuildCategory.Production:
                    convertedCategory = Category.Production;
                    break;

                case BuildCategory.Decoration:
                    convertedCategory = Category.Decoration;
                    break;

                case BuildCategory.Resource:
                    convertedCategory = Category.Resource;
                    break;

                case BuildCategory.Combat:
                    convertedCategory = Category.Combat;
                    break;
            }

            return convertedCategory;
        }

        /// <summary>
        /// Values 0 to 8 mirror the building groups. The spaced-out values from 20 up mark modes
        /// and filters that exist only in the UI.
        /// </summary>
        public enum Category
        {
            Operation = 0,
            Energy = 1,
            Housing = 2,
            Amenities = 3,
            Commerce = 4,
            Production = 5,
            Decoration = 6,
            Resource = 7,
            Combat = 8,
            Foundation = 20,
            CleanUp = 30,
            Deconstruct = 40,
            ReLocation = 50,
            All = 256,
        }

        /// <summary>
        /// Serializable so the packs can be edited as array entries on the asset.
        /// </summary>
        [System.Serializable]
        public struct CategoryUIPack
        {
            public Category CategoryType;
            public Sprite CategoryIcon;
            public I2.Loc.LocalizedString CategoryName;
            public I2.Loc.LocalizedString CategoryDesc;
        }
    }
}
