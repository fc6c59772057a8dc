/*
 * Root part of the base planning panel: a UIWidget that publishes itself as Instance while
 * enabled. It holds the scene references and the three selection lists (buildables, modes,
 * categories) that the other parts fill. OnEnable subscribes to the hover, state-switch,
 * construction and relocation events and to the Back input; OnDisable removes the same set and
 * hides every tooltip. State switches are tracked in m_currentBuildState and decide which cursor
 * tip is shown. Back or Cancel unwinds one layer per press: the buildable first, then the mode,
 * then the game state.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Relocate;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Oblelin.Game.Input;
using I2.Loc;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
	public partial class BasePlanningUI : UIWidget, ICancelHandler
	{
		/// <summary>
		/// One inspector-configured category entry; when IsFoundation is set, Config is not read
		/// and the entry lists foundations from the database.
		/// </summary>
		[Serializable]
		private struct BuildingGroup
		{
			public bool IsFoundation;
			public BuildingGroupConfig Config;
		}

		/// <summary>
		/// The order of m_modeSelection comes from SetupModeSelection, not from this enum's order.
		/// </summary>
		public enum Mode
		{
			BuildingCategory,
			Clean,
			Relocate,
			DeleteBuilding
		}

		// Serialized Fields
		[SerializeField]
		OblelinSelectionGroup m_selectionGroup;
		[SerializeField]
		UIWidget m_buildingSelectorWidget;
		[SerializeField]
		OblelinSelectionGroup m_buildingCategoryGroup;
		[SerializeField]
		OblelinSelectionButton m_cleanModeButton;
		[SerializeField]
		OblelinSelectionButton m_relocateModeButton;
		[SerializeField]
		OblelinSelectionButton m_deleteModeButton;
		[SerializeField]
		BuildingGroup[] m_buildingCategories;
		[SerializeField] Sprite m_foundationIcon;
		[SerializeField] BuildingPlacementTooltip m_buildingPlacementTooltip;
		[SerializeField] BuildingHoverTooltip m_buildingHoverCursorTooltipPrefab;
		[SerializeField] LabelView m_warningTooltip;
		[SerializeField] Vector3 m_staticBuildingOffset = new Vector3(0f, 2f, 0f);
		[SerializeField] CleanModeTooltip m_cleanupControlTipUIPrefab;

		// Statics
		public static BasePlanningUI Instance { get; private set; }

		// Fields
		private SelectionList<IBuildableObjectInfo> m_buildableSelection = new SelectionList<IBuildableObjectInfo>();
		private SelectionList<Mode> m_modeSelection = new SelectionList<Mode>();
		private SelectionList<BuildingGroup> m_buildingCategorySelection = new SelectionList<BuildingGroup>();
		private BasePlanningState m_currentBuildState = BasePlanningState.Normal;
		/// <summary>
		/// These plain objects serve only as identity keys, so each group of tooltips can be shown
		/// and hidden on its own.
		/// </summary>
		private object m_buildingTooltipContext = new object();
		private object m_tileHoverTooltipContext = new object();

		// Unity Callbacks
		private void OnEnable()
		{
			Instance = this;

			//EventSystem has no memory, so it will try to select the first gameobject that was active
			EventSystem.current.SetSelectedGameObject(gameObject);
			InputManager.BasePlanning.Back.performed += OnBack;

			EventBus.AddListener<Entity>(BuildingEvents.BUILDING_HOVER_START, OnBuildingHoverStart);
			EventBus.AddListener<Entity>(BuildingEvents.BUILDING_HOVER_END, OnBuildingHoverEnd);
			EventBus.AddListener<Entity>(BuildingEvents.ENTRY_TILE_HOVER_START, OnEntryTileHoverStart);
			EventBus.AddListener<Entity>(BuildingEvents.ENTRY_TILE_HOVER_END, OnEntryTileHoverEnd);
			EventBus.AddListener<BasePlanningState>(FiniteStateEvents<BasePlanningState>.SWITCH, OnBasePlanningStateSwitched);
			// A building about to be removed goes through the hover-end path, which drops its
			// tooltip and re-checks any entry tile under the cursor.
			EventBus.AddListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingHoverEnd);

			EventBus.AddListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);

			EventBus.AddListener<Entity>(RelocateBuildingEvent.SELECT_BUILDING, OnRelocateBuildingSelected);
			EventBus.AddListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_FINISHED, OnRelocateBuildingPlaced);

			// Shown again by the HUD's base planning state (its reactor activates this object), it
			// is set up again as on its first show: its buttons' key bindings went with OnDisable.
			if( HasInited )
			{
				OnShowBegin();
			}
		}

		private void OnDisable()
		{
			// Instance is null while the panel is inactive.
			Instance = null;
			EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_HOVER_START, OnBuildingHoverStart);
			EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_HOVER_END, OnBuildingHoverEnd);
			EventBus.RemoveListener<Entity>(BuildingEvents.ENTRY_TILE_HOVER_START, OnEntryTileHoverStart);
			EventBus.RemoveListener<Entity>(BuildingEvents.ENTRY_TILE_HOVER_END, OnEntryTileHoverEnd);
			EventBus.RemoveListener<BasePlanningState>(FiniteStateEvents<BasePlanningState>.SWITCH, OnBasePlanningStateSwitched);
			EventBus.RemoveListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingHoverEnd);

			EventBus.RemoveListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);

			EventBus.RemoveListener<Entity>(RelocateBuildingEvent.SELECT_BUILDING, OnRelocateBuildingSelected);
			EventBus.RemoveListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_FINISHED, OnRelocateBuildingPlaced);

			InputManager.BasePlanning.Back.performed -= OnBack;

			HideAllTooltips();
		}
		
		private void OnRelocateBuildingPlaced(Entity building)
		{
			// After a relocated building is placed, its hover is run again, so its tooltip returns
			// under the cursor at the new spot.
			OnBuildingHoverStart(building);
		}

		private void OnRelocateBuildingSelected(Entity building)
		{
			// While a building is picked up for relocation, its hover tooltip is hidden.
			UITooltipManager.Hide(m_buildingTooltipContext);
		}
		
		protected override void OnShowBegin()
		{
			base.OnShowBegin();
			// The state is reset before the modes are rebuilt, so a fresh show starts in Normal,
			// whatever state was last seen.
			m_currentBuildState = BasePlanningState.Normal;
			SetupModeSelection();
		}

		protected override void BeforeHidden()
		{
			HideAllTooltips();
		}

		// Event Handlers
		private void OnBasePlanningStateSwitched(BasePlanningState nextState)
		{
			// All tooltips are hidden on every switch except between Normal and BuildingRelocate.
			if( StateSwitchHideAllTooltipsCondition( m_currentBuildState, nextState ) )
			{
				HideAllTooltips();
			}

			m_currentBuildState = nextState;

			switch( m_currentBuildState )
			{
				// Placement and relocation share the placement cursor tip in the panel's own
				// context.
				case BasePlanningState.BuildingPlacement:
				case BasePlanningState.BuildingRelocate:
					UITooltipManager.ShowCursorTooltip( this, m_buildingPlacementTooltip );
					break;
				case BasePlanningState.Cleanup:
					UITooltipManager.ShowCursorTooltip( this, m_cleanupControlTipUIPrefab );
					break;
				case BasePlanningState.Deconstruction:
					// On entering Deconstruction, the building already under the cursor is
					// re-evaluated, so its destroy-mode tooltip appears without the mouse moving.
					Entity hoveredBuilding = BuildingSelector.Instance.HoveredBuilding;
					OnBuildingHoverStart( hoveredBuilding );
					break;
				default:
					UITooltipManager.Hide( this );
					break;
			}

			// Returning to Normal while Clean, Relocate or Delete is still selected clears the
			// mode, so the mode buttons match the state; BuildingCategory is kept because its
			// state is Normal.
			if( m_currentBuildState == BasePlanningState.Normal && m_modeSelection.HasSelected && m_modeSelection.Selected != Mode.BuildingCategory )
			{
				//this will reset the mode
				m_modeSelection.Deselect();
			}
		}

		/// <summary>
		/// For example, Normal to BuildingRelocate returns false and keeps tooltips, while
		/// BuildingRelocate to Cleanup returns true.
		/// </summary>
		private bool StateSwitchHideAllTooltipsCondition( BasePlanningState oldState, BasePlanningState newState )
		{
			//Transitions between (Normal-Relocate, Relocate-Normal) should keep the tooltip
			if( oldState == BasePlanningState.Normal && newState == BasePlanningState.BuildingRelocate )
			{
				return false;
			}
			if( oldState == BasePlanningState.BuildingRelocate && newState == BasePlanningState.Normal )
			{
				return false;
			}
			return true;

		}

		public void OnCancel(BaseEventData eventData)
		{
			OnBack();
		}

		private void OnBack( InputAction.CallbackContext context )
		{
			// Only the performed phase of the input counts.
			if( context.performed )
			{
				OnBack();
			}
		}

		private void OnBack()
		{
			// Each press undoes one layer: first a picked buildable, then an active mode, and only
			// in Normal with neither does it leave the game state.
			if( m_buildableSelection.HasSelected )
			{
				m_buildableSelection.Deselect();
				return;
			}

			if( m_modeSelection.HasSelected )
			{
				m_modeSelection.Deselect();
				return;
			}

			if( m_currentBuildState == BasePlanningState.Normal )
			{
				GameStateManager.Instance.Back();
			}
		}

		private void OnBuildingConstructed( BuildingConstructData a )
		{
			// Building something can change what is buildable, so a selected item that can no
			// longer be built is deselected.
			if( m_buildableSelection.HasSelected && !BuildModeHelper.CanBuild( m_buildableSelection.Selected ) )
			{
				//when something is built that affects build availability (such as building a storage)
				//make sure we remove the selected item if it can no longer be built
				m_buildableSelection.Deselect();
			}
		}
	}
}
