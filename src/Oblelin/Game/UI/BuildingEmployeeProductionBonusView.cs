/*
 * Summarises how a building's assigned employees raise its quality. Refresh walks the building's
 * job slots, sums each assigned employee's attribute bonus, and shows that sum alongside the slot
 * count and the number of filled slots. It also dispatches a HasEmployee flag so linked UI can
 * react to whether any slot is filled, and it can hide itself when the summed bonus is about zero.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class BuildingEmployeeProductionBonusView : EntityViewUI, IUIEnumEventProvider<BuildingEmployeeProductionBonusView.EmployeeProductionState>
    {
        /// <summary>
        /// Flag enum dispatched through m_dispatcher; HasEmployee is its only defined bit.
        /// </summary>
        [System.Flags]
        private enum EmployeeProductionState
        {
            HasEmployee = 1 << 0
        }
        [SerializeField]
        private bool m_selfDisable;

        [SerializeField]
        private UIEventDispatcher m_dispatcher;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        [SerializeField]
        private NumberTarget m_employeeCount;

        [SerializeField]
        private NumberTarget m_jobSlotCount;

        [SerializeField]
        [FormerlySerializedAs("m_bonusProduction")]
        private TMP_Text m_bonusQuality;

        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data);
        }
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            bool active = false;

            // Buildings without a job slot buffer skip every update and leave active false.
            if (ECS.HasDynamicBuffer<JobSlotData>(Data))
            {
                var slots = JobSystemHelper.GetBuildingSlots(Data);
                float bonus = 0;
                foreach (JobSlotReference slot in slots)
                    if (slot.HasAssignedEmployee)
                        bonus += BuildingQualityUtils.GetEmployeeAttributeBonus(slot.Config, slot.Data.CompanionEntity);

                // The sum is printed with a leading plus, e.g. bonuses 0.5 and 1 give "+1.5".
                m_bonusQuality.SetText($"+{bonus}");
                m_jobSlotCount.Set(slots.Count);
                m_employeeCount.Set(slots.FindAll(slot => slot.HasAssignedEmployee).Count);

                process.Add(m_dispatcher.DispatchFlag(EmployeeProductionState.HasEmployee,
                    slots.Exists(js => js.HasAssignedEmployee), instant, cancellationToken));

                active = !Mathf.Approximately(bonus, 0);
            }
            
            if (m_selfDisable)
                gameObject.SetActive(active);
        }
    }
}
