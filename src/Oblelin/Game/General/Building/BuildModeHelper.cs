/*
 * Static queries for build mode. They report whether a building preview or cleanup-selection
 * entity exists, read the cleanup selection and its cost, and decide whether a buildable object
 * may be placed. Check the Has... properties before using the entity getters: those getters use
 * GetSingletonEntity, which throws unless exactly one entity matches.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning;
using Game.BaseCamp.BasePlanning.Scripts.ResourceCleanup;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Game.Harvesting.Scripts;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.General.Building
{
    public static class BuildModeHelper
    {
        public static bool HasPreviewBuilding => !m_previewEntityQuery.Query.IsEmpty;
        public static bool HasCleanUpEntity => !m_cleanupEntityQuery.Query.IsEmpty;
        
        private static EntityQueryWrapper m_previewEntityQuery = new EntityQueryWrapper(() => ECS.CreateReadOnlyQuery<BuildingPreviewComponent>());
        private static EntityQueryWrapper m_cleanupEntityQuery = new EntityQueryWrapper(() => ECS.CreateReadOnlyQuery<CleanupStateComponent>());
        
        public static Entity PreviewBuilding => m_previewEntityQuery.Query.GetSingletonEntity();
        public static Entity CleanUpEntity => m_cleanupEntityQuery.Query.GetSingletonEntity();
        
        /// <summary>
        /// Goes through PreviewBuilding, so exactly one preview entity must exist.
        /// </summary>
        public static bool CantBuild => PreviewBuilding.Has<CantBuildComponent>();

        public static void GetCleanupCost(out RectInt selectedArea, out bool insideArea, out IReadOnlyList<Entity> resourceNodes, out uint cleanupCost)
        {
            var entity = CleanUpEntity;
            var mousePosition = entity.Get<MouseGridPositionComponent>();
            var cleanupStateComponent = entity.GetObject<CleanupStateComponent>();
            resourceNodes = cleanupStateComponent.SelectedResourceNodes;
            
            var mouseFoundation = new Vector2Int(mousePosition.FoundationSnappedGridPosition.x, mousePosition.FoundationSnappedGridPosition.y);

            selectedArea = cleanupStateComponent.SelectedRect;
            // RectInt.Contains is half-open: a rect at (0,0) sized 3x2 contains (2,1) but not
            // (3,1).
            insideArea = cleanupStateComponent.SelectedRect.Contains(mouseFoundation);

            cleanupCost = HarvesterHelper.GetCleanupCost(resourceNodes);
        }

        /// <summary>
        /// The &amp;= chain does not short-circuit, so every check runs even after an earlier one
        /// fails.
        /// </summary>
        public static bool CanBuild(IBuildableObjectInfo buildable)
        {
            var result = true;
            
            if (buildable is EntityConfig entityConfig)
            {
                // A limit of 0 means unlimited. With a limit of 3 and 3 already built, the result
                // becomes false. Only EntityConfig buildables are counted against the limit.
                result &= buildable.BuildableObjectInfo.ConstructionLimit == 0 
                          || BasePlanningUtils.GetBuildableObjectNumByConfig(entityConfig) <
                          buildable.BuildableObjectInfo.ConstructionLimit;
            }

            result &= Oblelin.Engine.Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse).Has(buildable.BuildableObjectInfo.RequiredItems);
            result &= buildable.UnlockRequirements.AreAllRequirementsMet(buildable.Id);

            return result;
        }
    }
}
