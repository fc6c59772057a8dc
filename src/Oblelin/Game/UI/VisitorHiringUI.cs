/*
 * Shows hirable visitors as a sortable candidate list and hires the selected one for their
 * recruitment fee. The sort choices are built once on awake, and the candidate list is rebuilt
 * each time the widget is shown. A hire spends money, dispatches a hire event, removes the
 * candidate and selects the next one. It then recomputes the flags that the dispatcher uses for
 * the empty, full and unaffordable cases.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using I2.Loc;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class VisitorHiringUI : UIWidget, IUICustomEventProvider
    {
        [SerializeField] private OblelinDropdown m_sortTypeDropdown;

        [SerializeField] private OblelinSelectionGroup m_candidateSelectionGroup;

        [SerializeField] private TMPro.TextMeshProUGUI m_companionsTMP;

        [SerializeField] private OblelinButton m_hireButton;

        [SerializeField] private GameObject m_detailInfo;

        public Type AdditionalEvents => typeof(State);

        /// <summary>
        /// All states use high bits, clear of the built-in events.
        /// </summary>
        private enum State
        {
            Hired = 1 << 19,
            NoVisitorAvailable = 1 << 20,
            MaxEmployeeReached = 1 << 21,
            NotEnoughMoney = 1 << 22
        }

        private SelectionList<Entity> m_candidateSelection;
        private SelectionList<VisitorSortType> m_sortSelection;

        protected override void OnMonoAwake()
        {
            base.OnMonoAwake();
            // Holds one entry per VisitorSortType value, each labelled with its localized sort
            // name; the first is selected before the dropdown is set up.
            m_sortSelection = new SelectionList<VisitorSortType>(EnumTraits<VisitorSortType>.Values, SelectSortType);
            m_sortSelection.SetSetupOverride((component, sortType) =>
            {
                component.ISetup(sortType.GetSortLocalizedString());
            });
            m_sortSelection.SelectFirst(true);
            m_sortTypeDropdown.Setup(m_sortSelection);
        }

        private void OnEnable()
        {
            m_hireButton.OnClick.AddListener(OnGiveOffer);
        }

        private void OnDisable()
        {
            m_hireButton.OnClick.RemoveListener(OnGiveOffer);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            InitVisitorList();
        }

        private void InitVisitorList()
        {
            var availableVisitors = VisitorHelper.HirableVisitorQuery.ToEntityArray(Allocator.Temp);
            try
            {
                // Candidates are sorted by the current sort choice before the first one is
                // selected; an empty query gives an empty list.
                m_candidateSelection = new SelectionList<Entity>(availableVisitors, OnCandidateSelected);
                m_candidateSelection.Sort(m_sortSelection.Selected.GetComparison());
                m_candidateSelection.SelectFirst(true);
                m_candidateSelectionGroup.Setup(m_candidateSelection);
                UpdateState(true);
                // Shows the employee count over the hiring cap, for example 3/5.
                m_companionsTMP.text = $"{VisitorHelper.EmployeeCount}/{SingletonScriptableObject<BaseNPCSpawnOrderConifg>.Instance.InitialMaxHiring}";
            }
            finally
            {
                availableVisitors.Dispose();
            }
        }

        private void UpdateState(bool instant)
        {
            m_dispatcher.Dispatch((UIEventMask) State.NoVisitorAvailable, VisitorHelper.HirableVisitorQuery.IsEmpty, instant);
            // Raised when the employee count is at or above the cap: with a cap of 5, a count of 5
            // sets it.
            m_dispatcher.Dispatch((UIEventMask) State.MaxEmployeeReached,
                (VisitorHelper.EmployeeCount >=
                 SingletonScriptableObject<BaseNPCSpawnOrderConifg>.Instance.InitialMaxHiring), instant);

            // Without an existing selected entity there is no fee to check, so hiring is shown as
            // unaffordable.
            if (!ECS.Exists(m_candidateSelection.Selected))
            {
                m_dispatcher.Dispatch((UIEventMask) State.NotEnoughMoney, true, instant);
                return;
            }

            var fee = ECS.Get<VisitorRecruitmentFeeComponent>(m_candidateSelection.Selected).RecruitmentFee;
            m_dispatcher.Dispatch((UIEventMask) State.NotEnoughMoney, !MoneyHelper.HasEnoughMoney((ulong) fee), instant);
        }

        private void SelectSortType(VisitorSortType sortOrder, bool instant)
        {
            // Null-conditional because the sort can change before the first show creates the
            // candidate list.
            m_candidateSelection?.Sort(m_sortSelection.Selected.GetComparison());
        }

        public void OnCandidateSelected(Entity candidate, bool instant)
        {
            m_detailInfo.ISetup(candidate);
        }

        public void OnGiveOffer()
        {
            if (!m_candidateSelection.HasSelected)
            {
                return;
            }

            var entity = m_candidateSelection.Selected;
            var employeeRecruitmentFee = ECS.Get<VisitorRecruitmentFeeComponent>(entity).RecruitmentFee;
            // Money is spent before the hire event; if spending fails, nothing else happens.
            if (!MoneyHelper.TrySpendMoney((ulong) employeeRecruitmentFee))
            {
                Debug.LogWarning("You don't have enough money to hire this visitor!");
                return;
            }

            EventBus.Dispatch(VisitorEvents.HIRE, (entity, VisitorHireType.EmployeeConsoleHire));
            m_companionsTMP.text = $"{VisitorHelper.EmployeeCount}/{SingletonScriptableObject<BaseNPCSpawnOrderConifg>.Instance.InitialMaxHiring}";
            m_candidateSelection.Remove(entity);
            m_dispatcher.Trigger((UIEventMask) State.Hired, null);
            OnHiringFinished();
        }

        public void OnHiringFinished()
        {
            // After a hire the first remaining candidate is selected; if none remain, nothing is
            // selected, and UpdateState still runs to refresh the flags.
            if (m_candidateSelection.Count > 0)
            {
                m_candidateSelection.Select(0);
            }

            UpdateState(false);
        }
    }
}
