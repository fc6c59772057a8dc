/*
 * Static routines behind cloning facility actions, all reading the global game configuration and
 * the player entity. Charging is a two-step pair: CheckRequiredResourcesForCharge tests the
 * warehouse, then DeductRequiredResourcesForCharge removes the items and announces each one. Each
 * respec reset sets the player's point pool to the maximum earned for the current level, computed
 * by GetMaxAttributePoints or GetMaxSkillPoints. It then clears what was spent.
 */
using Oblelin.Engine;
using Oblelin.Game.Character;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Game.Equipment;
using Oblelin.Game.Storage;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Skills.SkillTree;
using Unity.Entities;

namespace Game.General.Scripts.Building.CloningFacility {
    public static class CloningFacilityHelper {
        
        /// <summary>
        /// Returns true only if the warehouse has every required quantity; with no required items
        /// it returns true.
        /// </summary>
        public static bool CheckRequiredResourcesForCharge() {
            var config = SingletonScriptableObject<GameConfiguration>.Instance.CloningFacilityConfig;
            var requiredItems = config.RequiredItems;
            var warehouse = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);

            foreach (var requiredItem in requiredItems) {
                if (!warehouse.Has(requiredItem)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Does not check stock itself, so call CheckRequiredResourcesForCharge first.
        /// </summary>
        public static void DeductRequiredResourcesForCharge() {
            var config = SingletonScriptableObject<GameConfiguration>.Instance.CloningFacilityConfig;
            var requiredItems = config.RequiredItems;
            var warehouse = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);

            foreach (var requiredItem in requiredItems) {
                warehouse.Remove(requiredItem);
                EventBus.Dispatch(CloningEvents.ON_CHARING_DEDUCT_RESOURCE, requiredItem);
            }
        }

        public static void ResetAttributePoints() {
            Entity playerEntity = Singleton<GameData>.Instance.PlayerEntity;
            var attributesComponent = ECS.Get<CharacterAttributesComponent>(playerEntity);
            var levelData = ECS.GetObject<BaseLevelData>(playerEntity);
            levelData.AttributePoints = GetMaxAttributePoints();
            // Every CharacterAttribute value is set to 1, and the changed component is stored back
            // with ECS.Set.
            foreach (CharacterAttribute attribute in System.Enum.GetValues(typeof(CharacterAttribute))) {
                attributesComponent.Set(attribute, 1);
            }
            ECS.Set(playerEntity, attributesComponent);
            
            var equipmentAssignSystem = Singleton<EquipmentAssignSystem>.Instance;
            // Called after ECS.Set has stored the attributes at 1.
            equipmentAssignSystem.RemoveIllegalEquipments(playerEntity);
            EventBus.WithContext(playerEntity).Dispatch(CharacterEvents.ATTRIBUTES_MODIFIED);
        }

        public static void ResetSkillPoints() {
            Entity playerEntity = Singleton<GameData>.Instance.PlayerEntity;
            var levelData = ECS.GetObject<BaseLevelData>(playerEntity);
            var skillTree = ECS.GetObject<SkillTree>(playerEntity);
            
            levelData.SkillPoints = GetMaxSkillPoints();
            // The tree is reset against the player's configured skill tree before listeners are
            // told to drop current skills.
            skillTree.Reset(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig.SkillTreeConfig);
            EventBus.WithContext(playerEntity).Dispatch(CharacterEvents.REMOVE_CURRENT_SKILLS);
        }

        public static float GetMaxAttributePoints() {
            var levelData = ECS.GetObject<BaseLevelData>(Singleton<GameData>.Instance.PlayerEntity);
            int level = levelData.Level;
            float attributePointsPerLevel = levelData.AttributePointsPerLevel;

            // Base points plus a per-level gain from level 2 on: with a base of 5 and 2 per level,
            // level 4 gives 5 + 3 * 2 = 11, and level 1 gives just the base.
            return SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig
                .LevelDataConfig
                .LevelData
                .AttributePoints + ((level - 1) * attributePointsPerLevel);
        }

        /// <summary>
        /// Same formula as GetMaxAttributePoints, using the skill point base and per-level rate.
        /// </summary>
        public static float GetMaxSkillPoints() {
            var levelData = ECS.GetObject<BaseLevelData>(Singleton<GameData>.Instance.PlayerEntity);
            int level = levelData.Level;
            float skillPointsPerLevel = levelData.SkillPointsPerLevel;
            
            return SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig.LevelDataConfig.LevelData.SkillPoints + ((level - 1) * skillPointsPerLevel);
        }
    }
}
