/*
 * Runs the crew expedition modal window: a result page for finished missions, a two-tab filter for
 * available and ongoing missions, the mission list and a detail panel. Showing the window calls
 * SelfSetup and hooks the close button and the detail panel's start and cancel events, and hiding
 * it unhooks them. RefreshMissions re-reads both mission lists from CrewExpeditionMissionHelper
 * and rebuilds the filter tabs. Each tab selection then rebuilds the mission list from those
 * cached lists. Flags for the prefab go out through m_dispatcher as TabType bits, which
 * AdditionalEvents publishes as this window's custom event type.
 */
namespace Oblelin.Game.UI.CrewExpedition {
	using System;
	using System.Collections.Generic;
	using Oblelin.Engine;
	using Oblelin.Engine.UI;
	using Oblelin.Engine.GeneralECS.Common;
	using global::Game.Character.Scripts.Level;
	using global::Game.Combat.Scripts.Equipment;
	using global::Game.CrewExpedition;
	using global::Oblelin;
	using Unity.Entities;
	using UnityEngine;
	using Object = UnityEngine.Object;

	public class CrewExpeditionWindowUI : UIModalWindow, IUICustomEventProvider, ISetupable<Entity> {
		public enum TabType {
			/// <summary>
			/// These are custom UI event bits from 1 &lt;&lt; 26 up to 1 &lt;&lt; 31, cast to
			/// UIEventMask for m_dispatcher. 1 &lt;&lt; 31 sets the sign bit of the int-backed
			/// enum, so MissionOngoing is negative.
			/// </summary>
			MissionMinimumLevelRequirementNotMatched = 1 << 26,
			CanNotStartMission                       = 1 << 27,
			MissionNonEmpty                          = 1 << 28,
			MissionEmpty                             = 1 << 29,
			MissionAvailable                         = 1 << 30,
			MissionOngoing                           = 1 << 31
		}

		private static readonly Type _additionalEvents = typeof(TabType);
		public                  Type AdditionalEvents => _additionalEvents;

		[SerializeField]
		private OblelinButton                m_closeButton;
		[SerializeField]
		private DataReceiver<Entity>        m_buildingView;
		[SerializeField]
		private AutoNotificationWidget      m_startExpeditionAnim;
		[Header("mission detail")]
		[SerializeField]
		private CrewExpeditionDetailUI      m_missioDetailUI;
		[SerializeField]
		private CrewExpeditionFinishPageUI  m_missionResultUI;
		[Header("mission list")]
		[SerializeField]
		private OblelinSelectionGroup        m_missionFilterGroup;
		private SelectionList<ExpeditionMisstionState> m_missionFilterSelection;
		[SerializeField]
		private OblelinSelectionGroup        m_missionListGroup;
		private SelectionList<CrewExpeditionMissionDataPack> m_missionSelection;
		[SerializeField]
		private TextTarget                  m_missionCounterText;

		/// <summary>
		/// Filled by RefreshMissions, and tab switches read these cached lists instead of fetching
		/// again.
		/// </summary>
		private System.Collections.Generic.IReadOnlyList<CrewExpeditionMissionDataPack> m_onGoingMissions;
		private System.Collections.Generic.IReadOnlyList<CrewExpeditionMissionDataPack> m_availableMissions;

		public void Setup(Entity buildingEntity) {
			m_buildingView.Setup(buildingEntity);
		}

		public void SelfSetup()
		{
			// Finished missions open the result page first. With none, the page hides instantly.
			var finishedMissions = CrewExpeditionMissionHelper.GetFinishedMissions();
			if (finishedMissions.Count > 0)
			{
				m_missionResultUI.Setup(finishedMissions);
				m_missionResultUI.Show();
			}
			else
			{
				m_missionResultUI.HideInstant();
			}

			m_missioDetailUI.Clear(true, AnimationFactory.None);
			RefreshMissions();
		}

		private void RefreshMissions()
		{
			m_availableMissions = CrewExpeditionMissionHelper.GetAvailableMissions();
			m_onGoingMissions = CrewExpeditionMissionHelper.GetOnGoingMissions();

			UpdateAvailableMissionCount();
			
			ExpeditionMisstionState[] tabs = { ExpeditionMisstionState.Available, ExpeditionMisstionState.OnGoing };
			// A new filter selection list is built on every refresh. The setup override is set
			// before Setup so that each tab button goes through SetupMissionSelectionTabGroup, and
			// selecting first picks Available.
			m_missionFilterSelection =
				new SelectionList<ExpeditionMisstionState>(tabs, OnSelectMissionFilterTab);
			m_missionFilterGroup.SetSetupOverride(SetupMissionSelectionTabGroup);
			m_missionFilterGroup.Setup(m_missionFilterSelection);
			m_missionFilterSelection.SelectFirst(true);
		}

		private void SetupMissionSelectionTabGroup(OblelinSelectionButton button, int index)
		{
			// The index follows the order of the tabs array in RefreshMissions. Index 0 is
			// Available and is left as it is. Index 1 is OnGoing and is interactable only when at
			// least one mission is ongoing.
			switch (index)
			{
				case 0:
					break;
				case 1:
					button.Interactable = m_onGoingMissions.Count > 0;
					break;
			}
		}
		
		private void UpdateEmptyMissionPlaceHolder(int missionCount)
		{
			// Empty and NonEmpty are sent as a complementary pair. A count of 0 gives MissionEmpty
			// true and MissionNonEmpty false, and any other count gives the reverse.
			var isMissionEmpty = (missionCount == 0).ToInt() != 0;
			var isMinimumLevelRequirementMatched =
				Singleton<GameData>.Instance.PlayerEntity.GetObject<BaseLevelData>().Level <
				SingletonScriptableObject<CrewExpeditionGlobalConfig>.Instance.MinimumMissionRequiredLevel;

			// The dispatched value is true when the player level is below the configured
			// minimum, matching the event name "not matched".
			m_dispatcher.Dispatch((UIEventMask)TabType.MissionMinimumLevelRequirementNotMatched, isMinimumLevelRequirementMatched);
			m_dispatcher.Dispatch((UIEventMask)TabType.MissionEmpty, isMissionEmpty);
			m_dispatcher.Dispatch((UIEventMask)TabType.MissionNonEmpty, !isMissionEmpty);
		}

		private void UpdateAvailableMissionCount()
		{
			var maxAvailableMissionSlot = SingletonScriptableObject<CrewExpeditionGlobalConfig>.Instance.MaxDailyMissionCount;
			var availableMissionCount = m_availableMissions.Count;
			// Shows available missions against the daily maximum, with a leading space; for
			// example, 3 and 5 give " (3/5)".
			m_missionCounterText.Set(string.Format(" ({0}/{1})", availableMissionCount, maxAvailableMissionSlot));
		}
		

		protected override void OnShowBegin()
		{
			base.OnShowBegin();
			SelfSetup();
			// Each hook added here is removed in OnHideBegin, and the two must stay matched or
			// handlers pile up each time the window reopens.
			m_closeButton.OnClick.AddListener(RemoveWinodw);
			m_missioDetailUI.OnMissionStartClicked += OnMissionStartClicked;
			m_missioDetailUI.OnMissionCancelClicked += OnMissionCancelClicked;
		}

		protected override void OnHideBegin()
		{
			base.OnHideBegin();
			m_closeButton.OnClick.RemoveListener(RemoveWinodw);
			m_missioDetailUI.OnMissionStartClicked -= OnMissionStartClicked;
			m_missioDetailUI.OnMissionCancelClicked -= OnMissionCancelClicked;
			// A start animation still playing when the window hides is cancelled and hidden at
			// once.
			if (m_startExpeditionAnim.IsShowing)
			{
				m_startExpeditionAnim.Cancel();
				m_startExpeditionAnim.HideInstant();
			}
		}
		
		private void OnMissionStartClicked(CrewExpeditionMissionDataPack data)
		{
			var isSuccess = CrewExpeditionMissionHelper.TryStartExpedition(data);
			// A failed start changes nothing. On success the start animation plays and both lists
			// are fetched again.
			if (isSuccess)
			{
				m_startExpeditionAnim.Play();
				RefreshMissions();
			}
		}

		private void OnMissionCancelClicked(CrewExpeditionMissionDataPack data)
		{
			CrewExpeditionMissionHelper.CancelExpedition(data);
			// RefreshMissions leaves the filter on Available, so the OnGoing list is rebuilt
			// explicitly and its tab marked selected to keep the player on that tab.
			RefreshMissions();
			OnSelectMissionFilterTab(ExpeditionMisstionState.OnGoing, true);
			m_missionFilterSelection.Select(ExpeditionMisstionState.OnGoing, true);
		}

		private void OnSelectMissionFilterTab(ExpeditionMisstionState tab, bool instant)
		{
			// The detail panel is emptied before the list changes, so no mission from the previous
			// tab stays shown.
			m_missioDetailUI.HideCrewSelectionList();
			m_missioDetailUI.Clear(true, AnimationFactory.None);

			switch (tab)
			{
				case ExpeditionMisstionState.Available:
					DispatchTabEvent(TabType.MissionAvailable);
					// Each case sends its tab flag, then the empty and non-empty flags for its own
					// list, then builds a new selection list with its first mission selected. Only
					// Available also refreshes the counter.
					UpdateEmptyMissionPlaceHolder(m_availableMissions.Count);
					
					m_missionSelection = new SelectionList<CrewExpeditionMissionDataPack>(
						m_availableMissions, OnMissionElementSelected);
					m_missionListGroup.Setup(m_missionSelection);
					m_missionSelection.SelectFirst(false);
					
					UpdateAvailableMissionCount();
					break;
				case ExpeditionMisstionState.OnGoing:
					DispatchTabEvent(TabType.MissionOngoing);
					UpdateEmptyMissionPlaceHolder(m_onGoingMissions.Count);
					
					m_missionSelection = new SelectionList<CrewExpeditionMissionDataPack>(
						m_onGoingMissions, OnMissionElementSelected);
					m_missionListGroup.Setup(m_missionSelection);
					m_missionSelection.SelectFirst(false);
					break;
				default:
					// Only Available and OnGoing are offered as tabs, so any other state is
					// rejected.
					throw new ArgumentOutOfRangeException(nameof(tab), tab, null);
			}
		}

		private void OnMissionElementSelected(CrewExpeditionMissionDataPack mission, bool instant)
		{
			m_missioDetailUI.HideCrewSelectionList();
			m_missioDetailUI.Setup(mission);
		}

		/// <summary>
		/// Both tab flags are cleared before the chosen one is set, so after the call only the
		/// chosen one of MissionAvailable and MissionOngoing is true.
		/// </summary>
		private void DispatchTabEvent(TabType maskType)
		{
			// disable all tab events 
			m_dispatcher.Dispatch((UIEventMask)TabType.MissionAvailable, false);
			m_dispatcher.Dispatch((UIEventMask)TabType.MissionOngoing, false);
			
			m_dispatcher.Dispatch((UIEventMask)maskType, true);
		}
	}
}
