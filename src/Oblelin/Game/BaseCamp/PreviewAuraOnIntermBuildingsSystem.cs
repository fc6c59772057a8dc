/*
 * Follows the building being hovered or placed through EventBus events. Each update, it gives a
 * PreviewAuraComponent to every non-global aura whose radius reaches that building's occupied
 * tiles, but only when the aura's config mask matches the building. When an aura stops
 * intersecting, or no building is active, its preview is removed and PREVIEW_AURA_REMOVED is
 * dispatched. m_previewAuras limits this cleanup to auras this system marked, and the changes are
 * applied through the end-of-simulation command buffer.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using System.Collections.Generic;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp
{
    public class PreviewAuraOnIntermBuildingsSystem : MainThreadSystemBase
    {
        /// <summary>
        /// The building now hovered or being placed, or Entity.Null when there is none.
        /// </summary>
        private Entity m_building;
        private Entity m_prevBuilding;

        /// <summary>
        /// The auras this system has given a preview to. A HashSet keeps repeated adds across
        /// frames from creating duplicates.
        /// </summary>
        private HashSet<Entity> m_previewAuras = new HashSet<Entity>();

        protected override void OnCreate()
        {
            base.OnCreate();

            EventBus.AddListener<Entity>(BuildingEvents.BUILDING_HOVER_START, OnBuildingHoverStart);
            EventBus.AddListener<Entity>(BuildingEvents.BUILDING_HOVER_END, OnBuildingHoverEnd);
            // Placement events share the hover handlers, so a building being placed gets the same
            // previews as a hovered one.
            EventBus.AddListener<Entity>(BuildingEvents.BUILDING_PLACEMENT_START, OnBuildingHoverStart);
            EventBus.AddListener<Entity>(BuildingEvents.BUILDING_PLACEMENT_END, OnBuildingHoverEnd);
        }

        protected override void OnDestroy()
        {
            // These mirror the listeners added in OnCreate, so a destroyed system stops receiving
            // building events.
            EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_HOVER_START, OnBuildingHoverStart);
            EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_HOVER_END, OnBuildingHoverEnd);
            EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_PLACEMENT_START, OnBuildingHoverStart);
            EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_PLACEMENT_END, OnBuildingHoverEnd);

            base.OnDestroy();
        }

        void OnBuildingHoverStart(Entity buildingEntity)
        {
            m_prevBuilding = m_building;
            m_building = buildingEntity;
        }
        void OnBuildingHoverEnd(Entity buildingEntity)
        {
            m_prevBuilding = m_building;
            // The current building is cleared, and already added previews are removed on the
            // next update.
            m_building = Entity.Null;
        }

        protected override void OnUpdate()
        {
            // With no building hovered or placed, only cleanup of earlier previews runs.
            if (m_building == Entity.Null)
            {
                if (m_previewAuras.Count > 0)
                {
                    EntityCommandBuffer cleanupEcb = m_endSimulationEcbSystem.CreateCommandBuffer();
                    foreach (var previewAura in m_previewAuras)
                    {
                        // Auras destroyed since they were recorded are skipped, but the whole set
                        // is still cleared afterwards.
                        if (!EntityManager.Exists(previewAura))
                            continue;
                        PreviewAuraHelper.RemoveComponent(previewAura, cleanupEcb);
                        EventBus.Dispatch(PreviewAuraEvents.PREVIEW_AURA_REMOVED, previewAura);
                    }
                    m_previewAuras.Clear();
                }
                return;
            }

            EntityCommandBuffer ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            // The tiles are computed once per update and shared by every aura test in the loop
            // below.
            var occupiedTiles = BuildingHelper.GetOccupiedTiles(EntityManager, m_building);

            // The lambda uses a managed HashSet, EventBus and shared component data, so it runs on
            // the main thread without Burst.
            Entities.WithAll<AuraComponent>().ForEach((Entity auraEntity, in AuraComponent aura, in LocalToWorld localToWorld) =>
            {
                float3 pos = localToWorld.Position;
                // The test is done in the ground plane with a squared radius, so a radius of 3 is
                // passed as 9.
                pos.y = 0;
                float sqrRadius = aura.Radius * aura.Radius;

                // A global aura never counts as intersecting, so one that was recorded earlier
                // falls to the else branch and is removed.
                bool intersect = !aura.IsGlobal && Geometry.CircleRectIntersect(pos, sqrRadius, occupiedTiles);

                if (intersect)
                {
                    EntityQueryMask entityMask = default;
                    var config = (AuraConfig)EntityManager.GetSharedComponentData<ConfigComponent>(auraEntity);
                    // The mask and highlight type come from the aura's config. The preview is
                    // added only when the mask matches the hovered building.
                    PreviewAuraHelper.CreateMask(config, out entityMask, out var highlightType);

                    if (entityMask.Matches(m_building))
                    {
                        var previewAuraComponent = new PreviewAuraComponent()
                        {
                            EntityMask = entityMask,
                            HighlightType = highlightType,
                            Radius = aura.Radius,
                            ApplyOnlyToHoverBuilding = true,
                            ShowArrows = true
                        };
                        // The component is added again on each update while the aura intersects,
                        // and any ShowRadiusPreviewAuraComponent is removed from the aura.
                        ecb.AddComponent(auraEntity, previewAuraComponent);
                        if (EntityManager.HasComponent<ShowRadiusPreviewAuraComponent>(auraEntity))
                        {
                            ecb.RemoveComponent<ShowRadiusPreviewAuraComponent>(auraEntity);
                        }
                        m_previewAuras.Add(auraEntity);
                    }
                }
                else
                {
                    // Only auras this system marked are cleaned up, so previews added elsewhere
                    // are left alone.
                    if (m_previewAuras.Contains(auraEntity))
                    {
                        m_previewAuras.Remove(auraEntity);

                        PreviewAuraHelper.RemoveComponent(auraEntity, ecb);
                        EventBus.Dispatch(PreviewAuraEvents.PREVIEW_AURA_REMOVED, auraEntity);
                    }
                }
            })
            .WithoutBurst()
            .WithStructuralChanges()
            .Run();
        }
    }
}
