/*
 * Spreads a job slot out to its child views: the base dispatcher, a building receiver and an
 * employee receiver. Refresh clears the employee receiver when the slot is empty and filters it
 * against the slot. It then runs the base refresh and finally feeds in the building entity and, if
 * there is one, the employee entity.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Character;
using System.Threading;
using Unity.Entities;
using UnityEngine;
using ViewFilter = Oblelin.Engine.UI.ViewFilter<global::JobSlotReference, Oblelin.Game.Character.CharacterAttribute>;

namespace Oblelin.Game.UI
{
    public class JobSlotViewDispatcher : ViewDispatcher<JobSlotReference>
    {
        [SerializeField] ViewUI<Entity> m_employeeReceiver = null;
        [SerializeField] ViewUI<Entity> m_buildingReceiver = null;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            if (!Data.HasAssignedEmployee)
            {
                // Clearing first keeps an empty slot from still showing the previous employee.
                m_employeeReceiver?.Clear(instant, process);
            }

            if (m_employeeReceiver)
            {
                // Filtered with the JobSlotReference data against CharacterAttribute, through the
                // ViewFilter alias.
                ViewFilter.Filter(m_employeeReceiver.gameObject, Data);
            }

            base.Refresh(process, instant, cancellationToken);

            if (m_buildingReceiver != null)
            {
                m_buildingReceiver.Setup(Data.Building, process, instant, cancellationToken);
            }

            if (Data.HasAssignedEmployee && m_employeeReceiver != null)
            {
                m_employeeReceiver.Setup(Data.Data.CompanionEntity, process, instant, cancellationToken);
            }
        }

        protected override void OnClear(bool instant, IAnimationProcess process)
        {
            // Clearing also empties both receivers, so neither one keeps the old entity.
            base.OnClear(instant, process);
            m_employeeReceiver?.Clear(instant, process);
            m_buildingReceiver?.Clear(instant, process);
        }
    }
}
