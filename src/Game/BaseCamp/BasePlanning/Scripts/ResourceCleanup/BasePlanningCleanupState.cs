/*
 * Base-planning state for clearing resource nodes: the player drags a rectangle on the grid, then
 * clicks inside it to confirm. OnEnter hooks the PlaceBuilding input, sets the cleanup cursor,
 * creates an entity carrying a CleanupStateComponent and a MouseGridPositionComponent, and spawns
 * a grid preview; OnLeave undoes each of these. A press records the start cell, OnUpdate moves the
 * end cell while the button is held, and the release locks the selection if it holds nodes the
 * action points can pay for. CleanupResourcesSelectSystem fills the component's rect and node list
 * from those cells. A confirming click inside the locked rect spends the points and dispatches the
 * cleanup start event.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.InputSystem;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Harvesting;
using Game.Harvesting.Scripts;
using Oblelin.Game.ActionPoint;

namespace Game.BaseCamp.BasePlanning.Scripts.ResourceCleanup
{
    using static BasePlanningConfig;

    public class BasePlanningCleanupState : BasePlanningBaseState
    {
        /// <summary>
        /// Created on entry and destroyed on leave; this is where the state and the selection
        /// system exchange data.
        /// </summary>
        private Entity m_cleanupStateEntity;
        private GridPreviewLogic  m_gridPreview;
        /// <summary>
        /// True between a press and its release; while it is set, OnUpdate keeps moving the end
        /// cell.
        /// </summary>
        private bool m_isMouseDown;
        /// <summary>
        /// True once a release has locked a valid selection. Until a click confirms or discards it,
        /// new presses are ignored.
        /// </summary>
        private bool m_hasSelectedArea;
        /// <summary>
        /// Snapshot of the rect taken at release, which the click test uses.
        /// </summary>
        private RectInt m_selectedRect;
        
        public override void OnEnter()
        {
            base.OnEnter();
            // The three phases of the same action are routed to separate handlers for click, press
            // and release.
            InputManager.BasePlanning.PlaceBuilding.performed += OnClick;
            InputManager.BasePlanning.PlaceBuilding.started += OnMouseDown;
            InputManager.BasePlanning.PlaceBuilding.canceled += OnMouseUp;

            MonoSingleton<CursorUI>.Instance.SetState(CursorUI.CursorState.CleanUp, true);

            CreateStateEntity();
            CreateGridObject();
        }

        public override void OnLeave()
        {
            base.OnLeave();
            InputManager.BasePlanning.PlaceBuilding.performed -= OnClick;
            InputManager.BasePlanning.PlaceBuilding.started -= OnMouseDown;
            InputManager.BasePlanning.PlaceBuilding.canceled -= OnMouseUp;

            MonoSingleton<CursorUI>.Instance.SetState(CursorUI.CursorState.CleanUp, false);

            DestroyStateEntity();
            DestroyGridObject();

            // An empty rect contains no position, so a rect from an earlier visit cannot match a
            // click.
            m_selectedRect = new RectInt();
        }
        
        public override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            if (m_isMouseDown)
                SetEndPoint();
        }
        
        private void CreateStateEntity()
        {
            EntityManager entityManager = ECS.EntityManager;
            m_cleanupStateEntity = entityManager.CreateEntity();

            // Stored as a managed component; its node list starts empty.
            entityManager.AddComponentObject(m_cleanupStateEntity, new CleanupStateComponent());

            //Add access to mouse position
            entityManager.AddComponent<Oblelin.Game.BaseCamp.BasePlanning.MouseGridPositionComponent>(m_cleanupStateEntity);
        }

        private void CreateGridObject()
        {
            // The preview is a component instance, so DestroyGridObject destroys it through its
            // gameObject.
            m_gridPreview  = GameObject.Instantiate(SingletonScriptableObject<BasePlanningConfig>.Instance.GridPreview);
        }

        private void DestroyStateEntity()
        {
            ECS.EntityManager.DestroyEntity(m_cleanupStateEntity);
        }

        private void DestroyGridObject()
        {
            GameObject.Destroy(m_gridPreview.gameObject);
        }

        private void OnClick(InputAction.CallbackContext context)
        {
            // Clicks do nothing until a release has locked a selection.
            if (!m_hasSelectedArea)
                return;
            
            EntityManager entityManager = ECS.EntityManager;
            Oblelin.Game.BaseCamp.BasePlanning.MouseGridPositionComponent mouseComponent = entityManager.GetComponentData<Oblelin.Game.BaseCamp.BasePlanning.MouseGridPositionComponent>(m_cleanupStateEntity);
            CleanupStateComponent stateComponent = entityManager.GetComponentData<CleanupStateComponent>(m_cleanupStateEntity);
            // Converts the snapped int2 to Vector2Int so it can be tested with RectInt.Contains.
            Vector2Int mousePosition = new Vector2Int(mouseComponent.FoundationSnappedGridPosition.x, mouseComponent.FoundationSnappedGridPosition.y);
            //Only cleanup, if mouse position is inside selected rect, otherwise ignore
            if (!SelectedRectContainsMousePosition(mousePosition))
            {
                // A click outside the locked rect discards the selection, so the next press starts
                // a fresh drag.
                ResetSelectionData();
                return;
            }
            
            //Reset data
            ResetSelectionData();
            
            // This is the list object the selection system stored, and it is the same object as
            // the system's m_resourcesInRange, so the Clear at the end empties both.
            List<Entity> resourceNodes = stateComponent.SelectedResourceNodes;
            if(resourceNodes.Count == 0)
                return;
            
            // The cost is checked again because action points may have changed since the release.
            uint costForCleanup = HarvesterHelper.GetCleanupCost(resourceNodes);
            
            //Return if we dont have enough ap
            if (costForCleanup == 0 || !Singleton<ActionPointManager>.Instance.CanSpendActionPoint(costForCleanup))
                return;

            Singleton<ActionPointManager>.Instance.SpendActionPoint(costForCleanup);

            HarvestStartData harvestStartData = new HarvestStartData
            {
                ResourceNodes = resourceNodes,
                Character = Singleton<GameData>.Instance.PlayerEntity
            };
            
            EventBus.Dispatch(HarvesterEvents.CLEANUP_INTERACTION_START, harvestStartData);
            
            //Clear data
            resourceNodes.Clear();
        }

        private void OnMouseDown(InputAction.CallbackContext context)
        {
            // While a selection is locked, a press does not start a new drag.
            if (m_hasSelectedArea)
                return;
            
            EntityManager entityManager = ECS.EntityManager;
            Oblelin.Game.BaseCamp.BasePlanning.MouseGridPositionComponent mouseComponent = entityManager.GetComponentData<Oblelin.Game.BaseCamp.BasePlanning.MouseGridPositionComponent>(m_cleanupStateEntity);
            CleanupStateComponent stateComponent = entityManager.GetComponentData<CleanupStateComponent>(m_cleanupStateEntity);

            // An off-map position is stored as -1, which the selection system treats as no start
            // yet.
            stateComponent.SnappedGridPositionStart = mouseComponent.FoundationSnappedGridPosition;
            
            m_isMouseDown = true;
        }
        
        private void OnMouseUp(InputAction.CallbackContext context)
        {
            //Only handle mouse up when mouse was down in the same mode
            if (!m_isMouseDown)
                return;
            
            m_isMouseDown = false;
            
            CleanupStateComponent stateComponent = ECS.EntityManager.GetComponentData<CleanupStateComponent>(m_cleanupStateEntity);
            List<Entity> resourceNodes = stateComponent.SelectedResourceNodes;
            // The node list here is the one the selection system wrote during the drag.
            uint costForCleanup = HarvesterHelper.GetCleanupCost(resourceNodes);

            //Dont allow to select empty or when we dont have enough ap
            if (resourceNodes.Count == 0 || !Singleton<ActionPointManager>.Instance.CanSpendActionPoint(costForCleanup))
            {
                ResetSelectionData();
                return;
            }
            
            // The rect is copied here so that clicks are tested against the area as it was at
            // release.
            m_selectedRect = stateComponent.SelectedRect;
            m_hasSelectedArea = true;
        }
        
        private void SetEndPoint()
        {
            EntityManager entityManager = ECS.EntityManager;
            Oblelin.Game.BaseCamp.BasePlanning.MouseGridPositionComponent mouseComponent = entityManager.GetComponentData<Oblelin.Game.BaseCamp.BasePlanning.MouseGridPositionComponent>(m_cleanupStateEntity);
            CleanupStateComponent stateComponent = entityManager.GetComponentData<CleanupStateComponent>(m_cleanupStateEntity);

            stateComponent.SnappedGridPositionEnd = mouseComponent.FoundationSnappedGridPosition;
        }

        private void ResetSelectionData()
        {
            EntityManager entityManager = ECS.EntityManager;
            CleanupStateComponent stateComponent = entityManager.GetComponentData<CleanupStateComponent>(m_cleanupStateEntity);
            // With -1 cells the selection system skips this entity, so it draws and overwrites
            // nothing until the next press sets a start cell.
            stateComponent.SnappedGridPositionStart = new int2(-1, -1);
            stateComponent.SnappedGridPositionEnd = new int2(-1, -1);
            stateComponent.SelectedRect = new RectInt(0, 0, 0, 0);

            m_hasSelectedArea = false;
        }
        
        private bool SelectedRectContainsMousePosition(Vector2Int position)
        {
            // RectInt.Contains includes the min edge and excludes the max edge. For example, a
            // rect at (2,3) with size 4x2 contains x from 2 to 5 and y from 3 to 4.
            return m_selectedRect.Contains(position);
        }
    }
}
