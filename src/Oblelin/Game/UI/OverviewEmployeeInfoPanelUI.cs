/*
 * Fills the info panel for a non-player character: gender, archetype and subclass go into
 * localization parameters, and two UI flags say whether the character is assigned to a job and
 * whether it can be fired. Setup stores the entity so that FireEmployee acts on the same
 * character, which means Setup must run before FireEmployee.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Localization;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class OverviewEmployeeInfoPanelUI: UIWidget, IUIEnumEventProvider<OverviewEmployeeInfoPanelUI.EmployeeState>
    {
        /// <summary>
        /// Each value is a single bit, so the two states are dispatched independently as separate
        /// flags.
        /// </summary>
        [Flags]
        
        private enum EmployeeState
        {
            HasWork = UIEventMask.BIT19,
            CanFire = UIEventMask.BIT20,
        }
        
        [SerializeField] 
        private LocalizationParamsManager m_genderParam;
        
        [SerializeField] 
        private LocalizationParamsManager m_typeParam;
        
        [SerializeField] 
        private LocalizationParamsManager m_subclassParam;
        
        [SerializeField]
        private EmployeeWorkStatusItem m_workStatus;

        private Entity m_employeeEntity;

        public void Setup(Entity employeeEntity)
        {
            m_employeeEntity = employeeEntity;
            VisitorDataPack visitorDataPack = Singleton<BaseNpcDataManager>.Instance.GetVisitorData(employeeEntity);
            m_genderParam.SetParameterValue("VALUE",visitorDataPack.VisitorGender.ToLocalizationKey());
            // The type text is the display name from the UI config entry for the archetype, not a
            // localization key as for gender and subclass.
            m_typeParam.SetParameterValue("VALUE",SingletonScriptableObject<GlobalUIConfig>.Instance.GetBaseAttributeInfo(visitorDataPack.Archetype).Name);
            m_subclassParam.SetParameterValue("VALUE",visitorDataPack.SubClass.ToLocalizationKey());
            // dispatch flag
            bool hasWork = ECS.EntityManager.HasComponent<CompanionBuildingAssigningComponent>(employeeEntity);
            bool isCanFire = VisitorHelper.CanFire(employeeEntity);
            m_dispatcher.DispatchFlag(EmployeeState.HasWork, hasWork);
            m_dispatcher.DispatchFlag(EmployeeState.CanFire, isCanFire);
            
            // Only an assigned character has a job slot to read; without work the status item is
            // left as it was last set up.
            if (hasWork)
            {
                JobSlotReference reference = JobSystemHelper.GetAssignedSlot(employeeEntity);
                m_workStatus.Setup(reference.Building, reference.QualityPoints,reference.Config.ProvideHappiness);
            }
        }

        public void FireEmployee()
        {
            VisitorHelper.FireEmployee(m_employeeEntity);
        }
    }
}
