/*
 * Fills the buildable list either from a building group's entries or from the foundations the
 * object database flags for the UI, then builds one button per entry through the shared selection
 * group. A pick is turned into events: a building sends its config on the bus, and a foundation
 * switches base planning to foundation placement before sending its config. A cleared pick returns
 * base planning to the Normal state.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Oblelin.Game.Input;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
	public partial class BasePlanningUI
	{
		public void ShowBuildings( BuildingGroupConfig group )
		{
			SetupBuildableSelection( group.Buildings );
		}

		public void ShowFoundations()
		{
			IReadOnlyList<FoundationConfig> foundations = ObjectDatabase.Instance.GetObjectsCached<FoundationConfig>( 
				x => x.ShowInUI 
			);
			
			SetupBuildableSelection( foundations );
		}

		private void SetupBuildableSelection( IEnumerable<IBuildableObjectInfo> buildables )
		{
			// Hiding instantly before Show makes the selector start its show from hidden even when
			// it is already visible and another category is picked.
			m_buildingSelectorWidget.HideInstant();
			m_buildingSelectorWidget.Show();
			m_buildableSelection.Clear();
			m_buildableSelection.AddRange( buildables );
			// The handler is removed before subscribing, so repeated setups keep a single
			// OnSelectBuildable.
			m_buildableSelection.OnSelect -= OnSelectBuildable;
			m_buildableSelection.OnSelect += OnSelectBuildable;
			// The override has to be set before Setup, because Setup builds each button from
			// m_buildableSelection through it.
			m_selectionGroup.SetSetupOverride( SetupBuildableButton );
			m_selectionGroup.Setup( m_buildableSelection );
		}

		private void SetupBuildableButton( OblelinSelectionButton button, int index )
		{
			button.ISetup( m_buildableSelection[index] );
			string itemName;
			switch( m_buildableSelection[index] )
			{
				case FoundationConfig _:
					itemName = "Foundations";
					break;
				// A building's tag takes its middle segment from the currently selected category's
				// config name; for example, a foundation entry is tagged "BuildMode/Foundations/"
				// followed by its asset name.
				case BuildingConfig _ when m_buildingCategorySelection.HasSelected:
					itemName = m_buildingCategorySelection.Selected.Config?.name;
					break;
				default:
					itemName = "Unknown";
					break;
			}
			UITag.TagObject( button.gameObject, $"BuildMode/{itemName}/{((ScriptableObject)m_buildableSelection[index]).name}" );
			// Key bindings are 1-based, so the button at index 0 gets select-building action 1.
			UIInputBinder.BindAction( button, InputManager.BasePlanning.GetSelectBuildingAction( index + 1 ) );
		}

		private void OnSelectBuildable( int index, bool instant )
		{
			HideBuildingTooltip();

			// A negative index is how a cleared selection arrives; nothing is picked, so base
			// planning goes back to Normal.
			if( index < 0 )
			{
				EventBus.Dispatch( FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal );
				return;
			}

			IBuildableObjectInfo selectedObjectInfo = m_buildableSelection[index];

			switch( selectedObjectInfo )
			{
				case BuildingConfig buildingConfig:
					EventBus.Dispatch( BuildingEvents.BUILDING_SELECTED, buildingConfig );
					break;
				case FoundationConfig foundationConfig:
					EventBus.Dispatch( FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.FoundationPlacement );
					EventBus.Dispatch( BuildingEvents.FOUNDATION_SELECTED, foundationConfig );
					break;
			}
		}
	}
}
