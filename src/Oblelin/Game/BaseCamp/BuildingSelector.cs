/*
 * Tracks which building entity the pointer is over and turns each change into BUILDING_HOVER_START
 * and BUILDING_HOVER_END events on the EventBus. Game-state and base-planning-state events add or
 * remove BuildingHoverComponent (and MouseGridPositionComponent) on the entity of
 * BuildingAndTileHoverSystem, so hover tracking is present only while in BasePlanning and outside
 * BuildingPlacement. Each frame, Update compares that component's Current value with the cached
 * building and dispatches END for the old one and START for the new one. The system is looked up
 * in OnEnable, and the state handlers use it without a null check, so it must exist in the world
 * before this component is enabled.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.UI;
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// The building selector is a singleton that tracks the hovered building
    /// </summary>
    public class BuildingSelector : MonoSingleton<BuildingSelector>
    {
        /// <summary>
        /// Entity.Null means nothing is hovered; every transition away from a non-null value
        /// dispatches one BUILDING_HOVER_END.
        /// </summary>
        private Entity m_hoveredBuilding = Entity.Null;
        private BuildingAndTileHoverSystem m_buildingHoverSystem;

        /// <summary>
        /// Holds the value from the last Update; inside BUILDING_HOVER_START handlers it already
        /// returns the new building, because the field is assigned before the dispatch.
        /// </summary>
        public Entity HoveredBuilding => m_hoveredBuilding;

        private void OnEnable()
        {
            m_buildingHoverSystem = ECS.GetExistingSystem<BuildingAndTileHoverSystem>();

            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
            EventBus.AddListener<FiniteStateEvents<BasePlanningState>.StateChangeEvent>(FiniteStateEvents<BasePlanningState>.ON_STATE_CHANGED, OnBasePlanningStateChanged);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
            EventBus.RemoveListener<FiniteStateEvents<BasePlanningState>.StateChangeEvent>(FiniteStateEvents<BasePlanningState>.ON_STATE_CHANGED, OnBasePlanningStateChanged);
        }

        private void OnGameStateChanged(GameStateChangeData changeData)
        {
            var entity = m_buildingHoverSystem.Entity;

            // Entering BasePlanning adds both components and any other game state removes both, so
            // hover data exists only while planning.
            if (changeData.AfterState == GameState.BasePlanning)
            {
                ECS.Add<BuildingHoverComponent>(entity);

                ECS.Add<BasePlanning.MouseGridPositionComponent>(entity);
            }
            else
            {
                ECS.Remove<BuildingHoverComponent>(entity);

                ECS.Remove<BasePlanning.MouseGridPositionComponent>(entity);
            }
        }

        private void OnBasePlanningStateChanged(FiniteStateEvents<BasePlanningState>.StateChangeEvent evt)
        {
            var entity = m_buildingHoverSystem.Entity;

            // BuildingPlacement removes only the hover component, so the next Update takes the
            // else branch and ends any current hover; MouseGridPositionComponent is left in place
            // for every sub-state.
            if (evt.After == BasePlanningState.BuildingPlacement)
            {
                ECS.Remove<BuildingHoverComponent>(entity);
            }
            else
            {
                ECS.Add<BuildingHoverComponent>(entity);
            }
        }

        private void Update()
        {
            // Falls back to default when the system was not found, which the check below treats as
            // "nothing to track".
            var entity = m_buildingHoverSystem != null ? m_buildingHoverSystem.Entity : default;

            if (entity == default)
            {
                // If the World does not have the BuildingHoverSystem, we cant find BuildingHoverComponent
                return;
            }

            var isOverUI = OblelinInputModule.IsOverUIElement();

            // While the pointer is over UI the hover is cleared, even if Current still names a
            // building; after the pointer leaves, the same building gets a fresh START because the
            // cache is now Null.
            if (isOverUI)
            {
                if (m_hoveredBuilding != Entity.Null)
                {
                    EventBus.Dispatch(BuildingEvents.BUILDING_HOVER_END, m_hoveredBuilding);

                    m_hoveredBuilding = Entity.Null;
                }
                return;
            }

            // WorldExists is checked first so Has is never queried after the world is gone.
            if (ECS.WorldExists && ECS.Has<BuildingHoverComponent>(entity))
            {
                var hoverComponent = ECS.Get<BuildingHoverComponent>(entity);

                // Only a change dispatches events: A to B sends END(A) then START(B), A to Null
                // sends only END(A), and Null to B sends only START(B).
                if (hoverComponent.Current != m_hoveredBuilding)
                {
                    if (m_hoveredBuilding != Entity.Null)
                    {
                        EventBus.Dispatch(BuildingEvents.BUILDING_HOVER_END, m_hoveredBuilding);
                    }

                    m_hoveredBuilding = hoverComponent.Current;

                    if (hoverComponent.Current != Entity.Null)
                    {
                        EventBus.Dispatch(BuildingEvents.BUILDING_HOVER_START, hoverComponent.Current);
                    }
                }
            }
            else
            {
                // Tracking is off, for example during BuildingPlacement, so any hover is ended
                // once and the cache stays Null until the component returns.
                if (m_hoveredBuilding != Entity.Null)
                {
                    EventBus.Dispatch(BuildingEvents.BUILDING_HOVER_END, m_hoveredBuilding);
                }

                m_hoveredBuilding = Entity.Null;
            }
        }
    }
}
