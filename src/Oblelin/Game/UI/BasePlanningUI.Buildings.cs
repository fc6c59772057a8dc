/*
 * Builds the mode bar (a building-category entry plus the clean, relocate and delete buttons) and
 * the category buttons on each show, and maps mode picks to base planning state switches on the
 * event bus. The category and mode selections are kept in step: picking a category selects the
 * BuildingCategory mode, and clearing the category drops that mode when it is the active one.
 * Picking any other mode clears the category. Hover tooltips for buildings and entry tiles depend
 * on m_currentBuildState. Separate tooltip contexts let building tooltips, tile warnings and panel
 * tips be hidden independently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Relocate;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using I2.Loc;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.InputSystem;
using Oblelin.Engine;

namespace Oblelin.Game.UI
{
	public partial class BasePlanningUI
	{
		private void SetupModeSelection()
		{
			// Both lists are emptied before refilling, so showing the panel again does not
			// duplicate modes or categories.
			m_modeSelection.Clear();
			m_buildingCategorySelection.Clear();

			// These handlers are taken off before they are added again on every show (Clear keeps
			// them), so a key or click selects once.
			m_buildingCategorySelection.OnSelect -= OnSelectBuildingCategory;
			m_buildingCategorySelection.OnSelect += OnSelectBuildingCategory;
			m_modeSelection.OnSelect -= OnSelectMode;
			m_modeSelection.OnSelect += OnSelectMode;

			// The category entry is added first, so m_modeSelection holds BuildingCategory, Clean,
			// Relocate and DeleteBuilding in that order.
			SetupBuildingCategories();
			SetupModeButton( m_cleanModeButton, "UI/ui_buildmode_cleanup_name", Mode.Clean, InputManager.BasePlanning.CleanupMode );
			SetupModeButton( m_relocateModeButton, "UI/ui_buildmode_relocation_group_name", Mode.Relocate, InputManager.BasePlanning.RelocateBuilding );
			SetupModeButton( m_deleteModeButton, "UI/ui_buildmode_deconstruction_name", Mode.DeleteBuilding, InputManager.BasePlanning.DeconstructionMode );
		}

		private void SetupBuildingCategories()
		{
			m_modeSelection.Add( Mode.BuildingCategory );
			m_buildingCategorySelection.AddRange( m_buildingCategories );

			m_buildingCategoryGroup.SetSetupOverride( ( button, index ) =>
			                                          {
				                                          BuildingGroup group = m_buildingCategorySelection[index];
				                                          UIInputBinder.BindAction( button, InputManager.BasePlanning.GetSelectBuildingCategoryAction( index + 1 ) );
				                                          // A foundation group has no Config to read, so it
				                                          // takes m_foundationIcon and a fixed localized name.
				                                          // Other groups take their icon and info from their
				                                          // config.
				                                          if( group.IsFoundation )
				                                          {
					                                          button.ISetup( m_foundationIcon, SetupParameter.CloseDispatch() );
					                                          button.ISetup( (LocalizedString)"UI/ui_buildmode_foundation_group_name" );
				                                          }
				                                          else
				                                          {
					                                          button.ISetup( group.Config.GeneralInfo.Icon, SetupParameter.CloseDispatch() );
					                                          button.ISetup( group.Config );
				                                          }
			                                          } );
			m_buildingCategoryGroup.Setup( m_buildingCategorySelection );
		}

		private void SetupModeButton( OblelinSelectionButton button, LocalizedString name, Mode mode, InputAction inputAction )
		{
			// Only the clean mode button gets a tooltip from its name; the relocate and delete
			// buttons are set up without one.
			if( !new[] {Mode.Relocate, Mode.DeleteBuilding}.Contains( mode ) )
			{
				button.gameObject.ISetupTooltip( name, SetupParameter.CloseDispatch() );
			}

			m_modeSelection.Add( mode );
			// Each mode button follows the mode selection and shows as selected only while its own
			// mode is the selected one; a negative index clears it.
			m_modeSelection.OnSelect += ( index, instant ) => { button.SetSelected( index >= 0 && m_modeSelection[index] == mode, instant ); };
			UIInputBinder.BindAction( button, inputAction );
			// Removing all listeners first leaves one click handler per button when the setup runs
			// again.
			button.OnClick.RemoveAllListeners();
			button.OnClick.AddListener( () =>
			                            {
				                            // A click toggles the mode. Clicking the active mode
				                            // deselects it, which reaches OnSelectMode with a
				                            // negative index and returns the state to Normal.
				                            if( m_modeSelection.HasSelected && m_modeSelection.Selected == mode )
				                            {
					                            m_modeSelection.Deselect();
				                            }
				                            else
				                            {
					                            m_modeSelection.Select( mode );
				                            }
			                            } );
		}

		private void OnSelectBuildingCategory( int index, bool instant )
		{
			if( index < 0 )
			{
				// The mode is dropped only if BuildingCategory is the active mode. When the
				// category is cleared because another mode was picked, that other mode stays
				// selected.
				if( m_modeSelection.HasSelected && m_modeSelection.Selected == Mode.BuildingCategory )
				{
					m_modeSelection.Deselect( instant );
				}

				m_buildingSelectorWidget.Hide();
				return;
			}

			// Selecting a category forces the BuildingCategory mode, whose handler switches the
			// state to Normal.
			m_modeSelection.Select( Mode.BuildingCategory, instant );

			BuildingGroup group = m_buildingCategorySelection[index];

			if( group.IsFoundation )
			{
				ShowFoundations();
			}
			else
			{
				ShowBuildings( group.Config );
			}
		}

		private void OnSelectMode( int index, bool instant )
		{
			// With no mode selected, the selector closes, the category is cleared and base
			// planning returns to Normal.
			if( index < 0 )
			{
				m_buildingSelectorWidget.Hide();
				m_buildingCategorySelection.Deselect();
				EventBus.Dispatch( FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal );
				return;
			}

			Mode mode = m_modeSelection[index];

			switch( mode )
			{
				case Mode.BuildingCategory:
					EventBus.Dispatch( FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal );
					break;
				case Mode.Clean:
					EventBus.Dispatch( FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Cleanup );
					break;
				case Mode.Relocate:
					EventBus.Dispatch( FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.BuildingRelocate );
					break;
				case Mode.DeleteBuilding:
					EventBus.Dispatch( FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Deconstruction );
					break;
			}

			// Clean, relocate and delete clear the category; through the negative branch of
			// OnSelectBuildingCategory, that also hides the selector widget.
			if( mode != Mode.BuildingCategory )
			{
				m_buildingCategorySelection.Deselect();
			}
		}

		// Tooltip Management
		private void OnBuildingHoverStart( Entity entity )
		{
			// Entities without a BuildingConfig are ignored, and any tooltip already shown stays
			// up.
			if( !ECS.HasConfig<BuildingConfig>( entity ) )
				return;

			HideBuildingTooltip();

			// States other than Normal, Deconstruction and BuildingRelocate show nothing once the
			// previous building tooltip is hidden.
			switch( m_currentBuildState )
			{
				case BasePlanningState.Normal:
					BuildingHoverTooltip b = UITooltipManager.ShowCursorTooltip( m_buildingTooltipContext, m_buildingHoverCursorTooltipPrefab );
					b.Setup( entity );
					b.SetDestroyMode( false );
					break;
				case BasePlanningState.Deconstruction:
					// An undestructible building gets a static warning above it in addition to the
					// destroy-mode hover tooltip.
					if( ECS.Has<UndestructibleTagComponent>( entity ) )
					{
						ShowCannotDestroyWarning( entity, this );
					}
					BuildingHoverTooltip d = UITooltipManager.ShowCursorTooltip( m_buildingTooltipContext, m_buildingHoverCursorTooltipPrefab );
					d.Setup( entity );
					d.SetDestroyMode( true );
					break;
				case BasePlanningState.BuildingRelocate:
					// Construction sites and unrelocatable buildings get a cursor warning in the
					// building context instead of the hover tooltip.
					bool isPreviewBuilding = ECS.EntityManager.HasComponent<ConstructionSiteComponent>( entity ) ||
					                        ECS.EntityManager.HasComponent<UnRelocatableTagComponent>( entity );

					if( isPreviewBuilding )
					{
						ShowCannotRelocateWarning( entity, m_buildingTooltipContext );
						break;
					}

					//Prevent interaction when player selects a relocatable building
					bool isSelectedRelocatable = ECS.GetExistingSystem<RelocateBuildingSystem>().CurrentSelectedBuilding != Entity.Null;
					if( isSelectedRelocatable )
					{
						UITooltipManager.Hide( m_buildingTooltipContext );
						break;
					}

					ShowBuildingHoverTooltip( entity );
					break;
			}
		}

		private void ShowBuildingHoverTooltip( Entity building )
		{
			var tooltip = UITooltipManager.ShowCursorTooltip( m_buildingTooltipContext, m_buildingHoverCursorTooltipPrefab );
			tooltip.Setup( building );
			tooltip.SetDestroyMode( false );
		}

		//Note: This function is also called when destroying a building
		private void OnBuildingHoverEnd( Entity entity )
		{
			HideBuildingTooltip();

			// When the building tooltip goes, an entry tile under the cursor gets its hover run
			// again, so its deconstruction warning can appear without the mouse moving.
			Entity hoveredEntryTile = EntryTileSelector.Instance.HoveredTile;
			if( hoveredEntryTile != Entity.Null )
			{
				OnEntryTileHoverStart( hoveredEntryTile );
			}
		}

		private void OnEntryTileHoverStart( Entity entity )
		{
			// Entry tiles only show a warning in Deconstruction; in other states, hovering them
			// does nothing.
			if( m_currentBuildState == BasePlanningState.Deconstruction )
			{
				ShowCannotDestroyWarning( entity, m_tileHoverTooltipContext );
			}
		}

		private void OnEntryTileHoverEnd( Entity entity )
		{
			if( m_currentBuildState == BasePlanningState.Deconstruction )
			{
				UITooltipManager.Hide( m_tileHoverTooltipContext );

				// After the tile warning is hidden, a building still under the cursor has its
				// hover tooltip restored.
				Entity hoveredBuilding = BuildingSelector.Instance.HoveredBuilding;
				if( hoveredBuilding != Entity.Null )
				{
					OnBuildingHoverStart( hoveredBuilding );
				}
			}
		}

		private void ShowCannotDestroyWarning( Entity building, object context )
		{
			// The warning is placed at the entity's Translation plus m_staticBuildingOffset; with
			// the default of (0, 2, 0), it sits 2 units above the building.
			Vector3 position = (Vector3)ECS.Get<Translation>( building ).Value + m_staticBuildingOffset;
			ShowStaticWarningTooltip( context, "UI/ui_buildmode_deconstruction_cannot_destroy", position );
		}

		private void ShowCannotRelocateWarning( Entity building, object context )
		{
			ShowCursorWarningTooltip( context, "UI/ui_buildmode_relocation_cannot_relocate" );
		}

		private void ShowStaticWarningTooltip( object ctx, LocalizedString msg, Vector3 position )
		{
			LabelView view = UITooltipManager.ShowStaticTooltip( ctx, m_warningTooltip, position );
			view.Setup( msg );
		}

		private void ShowCursorWarningTooltip( object ctx, LocalizedString msg )
		{
			LabelView view = UITooltipManager.ShowCursorTooltip( ctx, m_warningTooltip );
			view.Setup( msg );
		}

		private void HideAllTooltips()
		{
			// The panel's own context holds the mode tips for placement and cleanup. The building
			// context holds hover tooltips and relocate warnings, and the tile context holds
			// entry-tile warnings.
			UITooltipManager.Hide( this );
			UITooltipManager.Hide( m_buildingTooltipContext );
			UITooltipManager.Hide( m_tileHoverTooltipContext );
		}

		private void HideBuildingTooltip()
		{
			UITooltipManager.Hide( m_buildingTooltipContext );
		}
	}
}
