/*
 * Shows how many of a building's job slots are filled and lists the companion entities in them.
 * The whole content group is hidden when the building has no slots. Refresh reads the JobSlotData
 * buffer of the entity in Data and keeps only the companions that still exist. That list, the slot
 * capacity and both counts are then pushed to the widgets in a single pass.
 */
using System.Collections.Generic;
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class BuildingEmployeeView : EntityViewUI, IUIEnumEventProvider<ComparisonResult>
    {
        [SerializeField] private IntegerTextTarget m_employeeCurrentCountText;
        [SerializeField] private IntegerTextTarget m_employeeMaxCountText;
        /// <summary>
        /// Receives only the existing companion entities, along with the total slot count.
        /// </summary>
        [SerializeField] private DataList<Entity, EntityViewDispatcher> m_employeeDataList;
        [SerializeField] private CanvasGroup m_contentGroup;
        
        [SerializeField] private UIEventDispatcher m_dispatcher;

        /// <summary>
        /// Exposes the serialized dispatcher to satisfy
        /// IUIEnumEventProvider&lt;ComparisonResult&gt;.
        /// </summary>
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            Entity buildingEntity = Data;

            // An entity without a BuildingConfig returns before the content group is touched, so
            // the group keeps its previous visibility.
            if (!ECS.HasConfig<BuildingConfig>(buildingEntity))
                return;

            if (ECS.HasDynamicBuffer<JobSlotData>(buildingEntity))
            {
                DynamicBuffer<JobSlotData> jobSlotData = ECS.GetDynamicBuffer<JobSlotData>(buildingEntity);
                int length = jobSlotData.Length;

                // Content is shown only when there is at least one slot. A missing buffer or zero
                // slots falls through to the hide step at the end.
                if (length > 0)
                {
                    m_contentGroup.alpha = 1;
                    m_contentGroup.blocksRaycasts  = m_contentGroup.interactable = true;
                    
                    List<Entity> employees = new List<Entity>();
                    for (int i = 0; i < length; ++i)
                    {
                        var companion = jobSlotData[i].CompanionEntity;

                        // For example, 3 slots of which only one holds an existing companion give
                        // employees.Count 1 and a maximum of 3.
                        if (!ECS.Exists(companion)) continue;
                        employees.Add(companion);
                    }
                    m_employeeDataList.Set(employees, jobSlotData.Length);
                    m_employeeCurrentCountText.SetInstant(employees.Count);
                    m_employeeMaxCountText.SetInstant(jobSlotData.Length);

                    return;
                }
            }
            m_contentGroup.alpha = 0;
            m_contentGroup.blocksRaycasts = m_contentGroup.interactable = false;
        }
    }
}
