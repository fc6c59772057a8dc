/*
 * A pop-up list of employees to pick for an expedition crew, sorted by class, then gear score,
 * then level, with already picked members marked Selected. RefreshList builds it from
 * CrewExpeditionMissionHelper.GetAllEmployee and the list given to SetSelectedMember. It runs once
 * at start and again on each show after that. Picking an entry raises OnCrewSelected and an
 * EventBus event, then deselects the entry. Enable and disable are reported through
 * OnCrewSelectionListEnabled.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Game.Character;
using Game.CrewExpedition;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI.CrewExpedition {
	using Oblelin.Engine.Events;

	public class CrewSelectionList : UIWidget, ICancelHandler
	{
		[SerializeField]
		private OblelinButton m_closeButton;
		[SerializeField]
		private OblelinSelectionGroup m_crewSelectionGroup;
		private SelectionList<CrewExpeditionMember> m_crewSelectionList;

		public event Action<CrewExpeditionMember> OnCrewSelected;
		public event Action<bool> OnCrewSelectionListEnabled;
		
		/// <summary>
		/// Empty, with capacity 8, until SetSelectedMember stores the caller's list by reference.
		/// </summary>
		private IReadOnlyList<CrewExpeditionMember> m_selectedMember = new List<CrewExpeditionMember>(8);

		/// <summary>
		/// Stops OnShowBegin from building the list before OnMonoStart has built it the first time.
		/// </summary>
		private bool m_hasStarted = false;
		
		public void RefreshList()
		{
			var crewList = CrewExpeditionMissionHelper.GetAllEmployee();
			// The list is copied, so sorting and replacing entries leaves the helper's collection
			// untouched.
			var dataList = new List<CrewExpeditionMember>(crewList);
			dataList.Sort(MemberComparison);

			// A null selection counts as zero members.
			var selectedCount = m_selectedMember?.Count ?? 0;
			for (int i = 0; i < selectedCount; i++)
			{
				var tempPack = m_selectedMember[i];
				// Members are matched by MemberEntity. The selected pack, with its state set to
				// Selected, replaces the employee entry, and the Assert fails if no employee
				// matches.
				var index = dataList.FindIndex(member => member.MemberEntity == tempPack.MemberEntity);
				Assert.IsFalse(index == -1);
				tempPack.CurrentState = CrewExpeditionMember.CrewState.Selected;
				dataList[index] = tempPack;
			}

			// Sorted again after the replacements, so the final order reflects the entries that
			// went into the list.
			dataList.Sort(MemberComparison);
			
			m_crewSelectionList =
				new SelectionList<CrewExpeditionMember>(dataList, NotifyCrewSelected);
			m_crewSelectionGroup.Setup(m_crewSelectionList);
		}

		public void SetSelectedMember(IReadOnlyList<CrewExpeditionMember> selected)
		{
			m_selectedMember = selected;
		}
		
		protected override void OnMonoStart()
		{
			base.OnMonoStart();
			this.RefreshList();
			m_hasStarted = true;
		}

		protected override void OnShowBegin()
		{
			base.OnShowBegin();
			if(m_hasStarted)
				this.RefreshList();
		}
		
		private void OnEnable()
		{
			// Selecting this object in the EventSystem lets it receive cancel input through
			// OnCancel.
			EventSystem.current.SetSelectedGameObject(gameObject);
			m_closeButton.OnClick.AddListener(CallHide);
			OnCrewSelectionListEnabled?.Invoke(true);
		}

		private void OnDisable()
		{
			m_closeButton.OnClick.RemoveListener(CallHide);
			OnCrewSelectionListEnabled?.Invoke(false);
		}

		private void CallHide()
		{
			this.Hide();
		}

		private void NotifyCrewSelected(CrewExpeditionMember data, bool instant)
		{
			OnCrewSelected?.Invoke(data);
			EventBus.Dispatch(CrewExpeditionEvents.ON_CREW_MEMBER_LIST_SELECTED, data);
			m_crewSelectionList.Deselect(true);
		}

		/// <summary>
		/// Orders by ascending Class, then descending GearScore, then descending Level. For
		/// example, with equal class, gear 120 comes before 90; with equal gear, level 10 comes
		/// before 8.
		/// </summary>
		private int MemberComparison(CrewExpeditionMember x, CrewExpeditionMember y)
		{
			if (x.Class != y.Class)
				return x.Class <= y.Class ? -1 : 1;

			if (x.GearScore != y.GearScore)
				return x.GearScore > y.GearScore ? -1 : 1;

			if (x.Level > y.Level)
				return -1;

			if (x.Level < y.Level)
				return 1;

			return 0;
		}
		

		public void OnCancel(BaseEventData eventData)
		{
			Hide();
		}
	}
}
