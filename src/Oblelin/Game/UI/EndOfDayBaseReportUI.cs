/*
 * Fills the end-of-day base report from turn report data each time it is shown and plays a popup
 * sound. A second component sets a locked or unlocked state from its unlock requirements whenever
 * it is enabled.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.TurnReport;
using Sirenix.OdinInspector;
using Unity.Entities;
using UnityEngine;
using AK.Wwise;

namespace Oblelin.Game.UI
{
    public class EndOfDayBaseReportUI : UIWidget
    {
        [SerializeField] private EndOfDayEmployeeView m_employee;

        [SerializeField] private EndOfDayVisitorView m_visitor;

        [SerializeField] private EndOfDayEnergyView m_energy;

        [SerializeField] private EndOfDayIncomeView m_incomes;
        
        [SerializeField] private AK.Wwise.Event m_energyAndIncomePopupSfx;

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            // The employee view needs the entry read with argument 1; the one read with 2 may fall
            // back to a default, so a missing earlier entry still lets the view show.
            if (Singleton<TurnReportManager>.Instance.TryGetData<TurnReportEmployeeData>(out var current, 1) &&
                Singleton<TurnReportManager>.Instance.TryGetDataOrDefault<TurnReportEmployeeData>(out var prev, 2))
            {
                m_employee.Setup(new EndOfDayEmployeeViewData
                {
                    Current = current,
                    Previous = prev
                }, AnimationFactory.None, false);
            }

            SetupView(m_energy);
            SetupView(m_visitor);
            SetupView(m_incomes);
            
            m_energyAndIncomePopupSfx.Post(this.gameObject);
        }

        /// <summary>
        /// Sets up a view that needs only one turn report entry; if that entry is missing, the view
        /// is left unchanged and an error is logged.
        /// </summary>
        private void SetupView<TData>(DataReceiver<TData> target)
        {
            if (Singleton<TurnReportManager>.Instance.TryGetData(out TData data, 1))
            {
                target.Setup(data);
                return;
            }


            Debug.LogError($"No data of type {typeof(TData)} in turn report");
        }
    }

    [RequireComponent(typeof(UIEventDispatcher))]
    public class EndOfDayCategoryUnlockRequirementView :
        SerializedMonoBehaviour, IUIEnumEventProvider<
            EndOfDayCategoryUnlockRequirementView.RequirementState>
    {
        [SerializeField] private UIEventDispatcher m_dispatcher;

        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        [SerializeField] private Oblelin.Game.Research.UnlockRequirement.UnlockRequirements[] m_unlockRequirements;

        private void OnEnable()
        {
            // Starts true and ANDs each requirement set, so an empty array gives Unlocked and one
            // unmet set gives Locked.
            bool isRequirementMet = true;
            for (int i = 0; i < m_unlockRequirements.Length; i++)
            {
                isRequirementMet &= m_unlockRequirements[i].AreAllRequirementsMet();
            }

            RequirementState state;
            if (isRequirementMet)
            {
                state = RequirementState.Unlocked;
            }
            else
            {
                state = RequirementState.Locked;
            }

            // The state is worked out again on every enable, so it reflects the requirements at
            // that moment and not later changes.
            m_dispatcher.SetState(state);
        }

        private enum RequirementState
        {
            Locked,
            Unlocked,
        }

        [System.Serializable]
        private struct RequirementTarget
        {
            public TextTarget Text;
            public BuildingConfig Requirement;
        }
    }
}
