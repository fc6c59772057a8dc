/*
 * Tracks which buildings lie inside each preview aura and raises BUILDING_IN_AURA_START and
 * BUILDING_IN_AURA_END only when that changes. Each update tests every PreviewAuraComponent entity
 * against all buildings with occupied tiles. It also tests the building being placed, which the
 * placement event handlers record between start and end. A dictionary from aura to a set of
 * buildings holds the state between frames, and whether adding to or removing from it succeeds
 * decides if an event fires. When an aura is removed, its handler sends end events for all its
 * tracked buildings and drops its entry.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Unity.Collections;
using Unity.Entities;
using Unity.Profiling;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class PreviewAuraSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Holds Entity.Null when no placement is in progress; the placement start and end handlers
        /// set and clear it.
        /// </summary>
        private Entity m_previewBuildingEntity;

        /// <summary>
        /// Per aura, the buildings that got a start event and no end event yet.
        /// </summary>
        private Dictionary<Entity, HashSet<Entity>> m_buildingsInAura = new Dictionary<Entity, HashSet<Entity>>();

        private EntityQuery m_buildingQuery;

        private EntityQuery m_buildingHoverQuery;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_buildingQuery = GetEntityQuery(ComponentType.ReadOnly<OccupiedTilesComponent>());

            m_buildingHoverQuery = GetEntityQuery(ComponentType.ReadOnly<BuildingHoverComponent>());

            // OnDestroy removes the same three handlers again.
            EventBus.AddListener<Entity>(PreviewAuraEvents.PREVIEW_AURA_REMOVED, OnPreviewAuraRemoved);
            EventBus.AddListener<Entity>(BuildingEvents.BUILDING_PLACEMENT_START, OnBuildingPlacementStart);
            EventBus.AddListener<Entity>(BuildingEvents.BUILDING_PLACEMENT_END, OnBuildingPlacementEnd);
        }

        protected override void OnDestroy()
        {
            EventBus.RemoveListener<Entity>(PreviewAuraEvents.PREVIEW_AURA_REMOVED, OnPreviewAuraRemoved);
            EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_PLACEMENT_START, OnBuildingPlacementStart);
            EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_PLACEMENT_END, OnBuildingPlacementEnd);

            base.OnDestroy();
        }

        /// <summary>
        /// Creates the aura's set on first use. It returns true only if the building was not
        /// tracked yet, and that result gates the start event.
        /// </summary>
        private bool AddBuildingInAura(Entity auraEntity, Entity buildingEntity)
        {
            if (!m_buildingsInAura.TryGetValue(auraEntity, out var buildingEntities))
            {
                buildingEntities = new HashSet<Entity>();
                m_buildingsInAura.Add(auraEntity, buildingEntities);
            }

            return buildingEntities.Add(buildingEntity);
        }

        private bool RemoveBuildingInAura(Entity auraEntity, Entity buildingEntity)
        {
            // Returns false when the aura has no set or the building was not in it, so a building
            // never started gets no end event. Sets that become empty stay in the dictionary.
            return m_buildingsInAura.TryGetValue(auraEntity, out var buildingEntities) && buildingEntities.Remove(buildingEntity);
        }

        private void OnPreviewAuraRemoved(Entity auraEntity)
        {
            if (m_buildingsInAura.TryGetValue(auraEntity, out var buildingEntities))
            {
                foreach (var buildingEntity in buildingEntities)
                {
                    EventBus.Dispatch(PreviewAuraEvents.BUILDING_IN_AURA_END, new PreviewAuraEvents.PreviewAuraEventArgs{AuraEntity = auraEntity, BuildingEntity = buildingEntity});
                }

                // Dropping the entry after dispatch means the aura's state starts empty if it is
                // seen again.
                m_buildingsInAura.Remove(auraEntity);
            }
        }

        private void OnBuildingPlacementStart(Entity buildingEntity)
        {
            m_previewBuildingEntity = buildingEntity;
        }

        private void OnBuildingPlacementEnd(Entity buildingEntity)
        {
            m_previewBuildingEntity = Entity.Null;
        }

        protected override void OnUpdate()
        {
            // Both arrays come from the same query with no change in between, so index i names the
            // same building in each.
            var buildingEntities = m_buildingQuery.ToEntityArray(Allocator.TempJob);

            var buildingOccupiedTiles = m_buildingQuery.ToComponentDataArray<OccupiedTilesComponent>(Allocator.TempJob);

            // Outside base planning and while a building is placed there is no hover component:
            // then nothing is hovered.
            m_buildingHoverQuery.TryGetFirst(out BuildingHoverComponent buildingHover);

            // Runs on the main thread without Burst because the body uses the managed dictionary,
            // the event bus and EntityManager.
            Entities.WithName("OnUpdate_LambdaJob0")
                .WithAll<PreviewAuraComponent>()
                .ForEach((Entity entity, in PreviewAuraComponent aura, in LocalToWorld localToWorld) =>
                {
                    var auraWorldPos = localToWorld.Position;
                    // Height is zeroed so only the horizontal position enters the intersection
                    // test.
                    auraWorldPos.y = 0;

                    // Despite its name this holds the squared radius, so radius 3 passes 9 to
                    // CircleRectIntersect.
                    var auraRadius = aura.Radius * aura.Radius;

                    //Check if the building is in preview beacon aura
                    for (int i = 0; i < buildingEntities.Length; i++)
                    {
                        var buildingEntity = buildingEntities[i];

                        // Hover-only auras skip every building except the hovered one. A building
                        // that is skipped is taken out as one out of range is, with an end event if
                        // it was tracked earlier.
                        bool skipped = aura.ApplyOnlyToHoverBuilding && buildingHover.Current != buildingEntity;

                        // Buildings the mask rejects are passed over entirely, with no start or
                        // end event even if they were tracked earlier.
                        if (!aura.EntityMask.Matches(buildingEntity))
                        {
                            continue;
                        }

                        var buildingOccupiedRect = buildingOccupiedTiles[i].OccupiedTiles;

                        if (!skipped && Geometry.CircleRectIntersect(auraWorldPos, auraRadius, buildingOccupiedRect))
                        {
                            // A building already in range keeps returning false here, so its start
                            // event fires once, not every frame.
                            if (AddBuildingInAura(entity, buildingEntity))
                            {
                                EventBus.Dispatch(PreviewAuraEvents.BUILDING_IN_AURA_START, new PreviewAuraEvents.PreviewAuraEventArgs
                                {
                                    AuraEntity = entity,
                                    BuildingEntity = buildingEntity,
                                    HighlightType = aura.HighlightType,
                                    ShowArrow = aura.ShowArrows,
                                });
                            }
                        }
                        else
                        {
                            // Covers out-of-range and hover-skipped buildings alike; if the
                            // building was not tracked, no event is sent.
                            if (RemoveBuildingInAura(entity, buildingEntity))
                            {
                                EventBus.Dispatch(PreviewAuraEvents.BUILDING_IN_AURA_END, new PreviewAuraEvents.PreviewAuraEventArgs
                                {
                                    AuraEntity = entity,
                                    BuildingEntity = buildingEntity,
                                    HighlightType = aura.HighlightType,
                                    ShowArrow = aura.ShowArrows,
                                });
                            }
                        }
                    }

                    //Preview building is not placed yet, so it is not part of the building query. We have to handle it by itself.
                    if (m_previewBuildingEntity != Entity.Null && aura.EntityMask.Matches(m_previewBuildingEntity))
                    {
                        // The preview building is not in m_buildingQuery, so its tiles come from
                        // CalculatedOccupiedTilesComponent. The entity must carry that component
                        // or this read fails.
                        var previeBuildingOccupiedRect = EntityManager.GetComponentData<CalculatedOccupiedTilesComponent>(m_previewBuildingEntity).Value;

                        // Unlike placed buildings, the preview building is tested whether or not
                        // ApplyOnlyToHoverBuilding is set.
                        if (Geometry.CircleRectIntersect(auraWorldPos, auraRadius, previeBuildingOccupiedRect))
                        {
                            if (AddBuildingInAura(entity, m_previewBuildingEntity))
                            {
                                EventBus.Dispatch(PreviewAuraEvents.BUILDING_IN_AURA_START, new PreviewAuraEvents.PreviewAuraEventArgs
                                {
                                    AuraEntity = entity,
                                    BuildingEntity = m_previewBuildingEntity,
                                    HighlightType = aura.HighlightType,
                                    ShowArrow = aura.ShowArrows,
                                });
                            }
                        }
                        else
                        {
                            // Moving the preview out of range sends its end event while placement
                            // continues.
                            if (RemoveBuildingInAura(entity, m_previewBuildingEntity))
                            {
                                EventBus.Dispatch(PreviewAuraEvents.BUILDING_IN_AURA_END, new PreviewAuraEvents.PreviewAuraEventArgs
                                {
                                    AuraEntity = entity,
                                    BuildingEntity = m_previewBuildingEntity,
                                    HighlightType = aura.HighlightType,
                                    ShowArrow = aura.ShowArrows,
                                });
                            }
                        }
                    }
                }).WithoutBurst().WithStructuralChanges().Run();

            // Run completes on the main thread before this, so the lambda no longer reads these
            // arrays when they are freed.
            buildingEntities.Dispose();
            buildingOccupiedTiles.Dispose();
        }
    }
}
