/*
 * Tracks which entry tile entity the pointer is over and reports changes as ENTRY_TILE_HOVER_START
 * and ENTRY_TILE_HOVER_END on the EventBus. It shares BuildingAndTileHoverSystem's entity with
 * BuildingSelector, but toggles only EntryTileHoverComponent: the component is added on entering
 * BasePlanning and in every planning sub-state other than BuildingPlacement, and removed
 * otherwise. Update reads the component's Current value each frame and compares it with the cached
 * tile, so events fire only on transitions.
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
    /// The tileboard selector is a singleton that tracks the hovered tile
    /// </summary>
    public class EntryTileSelector : MonoSingleton<EntryTileSelector>
    {
        /// <summary>
        /// Entity.Null means no tile is hovered; each ENTRY_TILE_HOVER_END is matched to an earlier
        /// START for the same tile.
        /// </summary>
        private Entity m_hoveredEntryTile = Entity.Null;
        private BuildingAndTileHoverSystem m_tileHoverSystem;

        public Entity HoveredTile => m_hoveredEntryTile;

        private void OnEnable()
        {
            m_tileHoverSystem = ECS.GetExistingSystem<BuildingAndTileHoverSystem>();

            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
            EventBus.AddListener<FiniteStateEvents<BasePlanningState>.StateChangeEvent>(FiniteStateEvents<BasePlanningState>.ON_STATE_CHANGED, OnBasePlanningStateChanged);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
            EventBus.RemoveListener<FiniteStateEvents<BasePlanningState>.StateChangeEvent>(FiniteStateEvents<BasePlanningState>.ON_STATE_CHANGED, OnBasePlanningStateChanged);
        }

        private void OnBasePlanningStateChanged(FiniteStateEvents<BasePlanningState>.StateChangeEvent evt)
        {
            var entity = m_tileHoverSystem.Entity;

            // Removing the component during BuildingPlacement makes Update end any tile hover on
            // its next run.
            if (evt.After == BasePlanningState.BuildingPlacement)
            {
                ECS.Remove<EntryTileHoverComponent>(entity);
            }
            else
            {
                ECS.Add<EntryTileHoverComponent>(entity);
            }
        }

        private void OnGameStateChanged(GameStateChangeData nextGameState)
        {
            var entity = m_tileHoverSystem.Entity;

            // Only BasePlanning keeps tile hover data; every other game state removes it.
            if (nextGameState.AfterState == GameState.BasePlanning)
            {
                ECS.Add<EntryTileHoverComponent>(entity);
            }
            else
            {
                ECS.Remove<EntryTileHoverComponent>(entity);
            }
        }

        private void Update()
        {
            var entity = m_tileHoverSystem.Entity;

            // A default entity means the system has no entity to read, so there is nothing to
            // compare this frame.
            if (entity == default)
            {
                // If the World does not have the BuildingAndTileHoverSystem, we cant find EntryTileHoverComponent
                return;
            }

            var isOverUI = OblelinInputModule.IsOverUIElement();

            // Pointer over UI suppresses tile hover: the current tile is ended once and no START
            // is sent until the pointer leaves.
            if (isOverUI)
            {
                if (m_hoveredEntryTile != Entity.Null)
                {
                    EventBus.Dispatch(BuildingEvents.ENTRY_TILE_HOVER_END, m_hoveredEntryTile);

                    m_hoveredEntryTile = Entity.Null;
                }
                return;
            }

            if (ECS.WorldExists && ECS.Has<EntryTileHoverComponent>(entity))
            {
                var hoverComponent = ECS.Get<EntryTileHoverComponent>(entity);

                // Transitions only: tile T1 to T2 sends END(T1) then START(T2), and an unchanged
                // Current sends nothing.
                if (hoverComponent.Current != m_hoveredEntryTile)
                {
                    if (m_hoveredEntryTile != Entity.Null)
                    { 
                        EventBus.Dispatch(BuildingEvents.ENTRY_TILE_HOVER_END, m_hoveredEntryTile);
                    }

                    // START is dispatched before the cache is updated, so handlers reading
                    // HoveredTile during ENTRY_TILE_HOVER_START still see the previous tile.
                    if (hoverComponent.Current != Entity.Null)
                    {
                        EventBus.Dispatch(BuildingEvents.ENTRY_TILE_HOVER_START, hoverComponent.Current);
                    }

                    m_hoveredEntryTile = hoverComponent.Current;
                }
            }
            else
            {
                // Without the component, any hovered tile is ended once and the cache is reset to
                // Null.
                if (m_hoveredEntryTile != Entity.Null)
                {
                    EventBus.Dispatch(BuildingEvents.ENTRY_TILE_HOVER_END, m_hoveredEntryTile);
                }

                m_hoveredEntryTile = Entity.Null;
            }
        }
    }
}
