/*
 * Lets the player pick a placed or under-construction building to relocate, driven by EventBus
 * events and input callbacks rather than by OnUpdate. Entering the relocate state adds
 * MouseGridPositionComponent to the BuildStateComponent singleton entity and hooks the
 * PlaceBuilding input; leaving removes both and clears the selection. On a press, an already
 * selected building that still exists is sent on as PLACE_BUILDING. Otherwise the first
 * relocatable building whose occupied tiles overlap the cursor's grid block is selected and
 * announced with SELECT_BUILDING.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Visitor;
using Game.General.Scripts.Player;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.BaseCamp.BasePlanning.Relocate
{
    public class RelocateBuildingSystem : SystemBase
    {
        /// <summary>
        /// Entity.Null when nothing is selected, or after relocation finished or the state was
        /// left.
        /// </summary>
        public Entity CurrentSelectedBuilding => m_currentSelectbuilding;
        private EntityQuery m_buildingQuery;
        private CurrentZoneSystemGroup m_zoneProvider;

        private MouseGridPositionComponent m_startGridPositionComponent;
        private Entity m_currentSelectbuilding;
        /// <summary>
        /// Set on the first successful selection; from then on a press with a still-existing
        /// selected building dispatches PLACE_BUILDING instead of selecting.
        /// </summary>
        private bool m_isClicked = false;

        protected override void OnCreate()
        {
            base.OnCreate();
            EventBus.AddListener(RelocateBuildingEvent.RELOCATE_STATE_ENTER, RelocationStart);
            EventBus.AddListener(RelocateBuildingEvent.RELOCATE_STATE_LEAVE, RelocationEnd);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_FINISHED, OnRelocateBuildingFinished);
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
            // Matches entities with BuildingComponent and at least one of UnityInstanceComponent
            // or ConstructionSiteComponent, so both finished buildings and construction sites can
            // be picked.
            m_buildingQuery = GetEntityQuery(new[]
            {
                new EntityQueryDesc
                {
                    All = new[]
                    {
                        ComponentType.ReadOnly<BuildingComponent>(),
                    },
                    Any = new[]
                    {
                        ComponentType.ReadOnly<UnityInstanceComponent>(),
                        ComponentType.ReadOnly<ConstructionSiteComponent>(),
                    }
                }
            });
            // The system only updates while some entity carries MouseGridPositionComponent, which
            // RelocationStart adds.
            RequireForUpdate(ECS.CreateReadOnlyQuery<MouseGridPositionComponent>());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener(RelocateBuildingEvent.RELOCATE_STATE_ENTER, RelocationStart);
            EventBus.RemoveListener(RelocateBuildingEvent.RELOCATE_STATE_LEAVE, RelocationEnd);
            EventBus.RemoveListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_FINISHED, OnRelocateBuildingFinished);
        }

        private void OnRelocateBuildingFinished(Entity building)
        {
            // Only clears the selection; the finished building passed in is not used.
            m_currentSelectbuilding = Entity.Null;
        }

        private void RelocationStart()
        {
            Entity entity = GetSingletonEntity<BuildStateComponent>();
            // OnRelocateBuildingStart reads this component from the singleton, so it must be added
            // before the input handler is hooked.
            EntityManager.AddComponent<MouseGridPositionComponent>(entity);
            // Paired with the -= in RelocationEnd; each enter without a matching leave adds one
            // more handler.
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.started += OnRelocateBuildingStart;
            m_startGridPositionComponent = default;
        }

        private void RelocationEnd()
        {
            Entity entity = GetSingletonEntity<BuildStateComponent>();
            EntityManager.RemoveComponent<MouseGridPositionComponent>(entity);
            InputManager.OblelinActions.BasePlanning.PlaceBuilding.started -= OnRelocateBuildingStart;
            m_currentSelectbuilding = Entity.Null;
        }

        private void OnRelocateBuildingStart(InputAction.CallbackContext context)
        {
            if (m_isClicked && ECS.Exists(m_currentSelectbuilding))
            {
                EventBus.Dispatch(RelocateBuildingEvent.PLACE_BUILDING, m_currentSelectbuilding);
                return;
            }
            Entity entity = GetSingletonEntity<BuildStateComponent>();
            // Start and end are read from the same component within one call, so the rectangle is
            // the single snapped block under the cursor. Example: position (6,4) and GridSize
            // (2,2) give rect (6,4,2,2).
            m_startGridPositionComponent = EntityManager.GetComponentData<MouseGridPositionComponent>(entity);

            if (OblelinInputModule.IsOverUIElement())
            {
                // A press over UI leaves relocation by switching the planning state back to Normal
                // instead of selecting.
                EventBus.Dispatch<BasePlanningState>(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal);
            }
            else
            {
                MapSettingsComponent mapSettings = m_zoneProvider.MapSettings;

                MouseGridPositionComponent end = EntityManager.GetComponentData<MouseGridPositionComponent>(entity);
                RectInt rect = GetRect(m_startGridPositionComponent, end, mapSettings);
                NativeArray<Entity> entities = m_buildingQuery.ToEntityArray(Allocator.TempJob);

                Entity newBuilding = Entity.Null;
                // Buildings are tested in query order and the first overlap wins; entities tagged
                // UnRelocatableTagComponent are skipped.
                for (int i = 0; i < entities.Length; ++i)
                {
                    newBuilding = entities[i];
                    if (EntityManager.HasComponent<UnRelocatableTagComponent>(newBuilding))
                    {
                        continue;
                    }
                    RectInt tiles = EntityManager.GetComponentData<OccupiedTilesComponent>(newBuilding).OccupiedTiles;
                    if (rect.Overlaps(tiles))
                    {
                        m_currentSelectbuilding = newBuilding;
                        EventBus.Dispatch(RelocateBuildingEvent.SELECT_BUILDING, newBuilding);
                        m_isClicked = true;
                        break;
                    }
                }

                // Releases the TempJob array allocated above; a selection exits the loop with
                // break, so this also runs in that case.
                entities.Dispose();
            }
        }

        /// <summary>
        /// Orders the two snapped positions and widens by GridSize, in the same way as the
        /// foundation drag rectangle.
        /// </summary>
        private RectInt GetRect(MouseGridPositionComponent start, MouseGridPositionComponent end, MapSettingsComponent mapSettings)
        {
            int2 min = math.min(start.FoundationSnappedGridPosition, end.FoundationSnappedGridPosition);
            int2 max = math.max(start.FoundationSnappedGridPosition, end.FoundationSnappedGridPosition);
            return new RectInt(min.x, min.y, max.x - min.x + mapSettings.GridSize.x, max.y - min.y + mapSettings.GridSize.y);
        }

        protected override void OnUpdate()
        {
        }
    }
}
