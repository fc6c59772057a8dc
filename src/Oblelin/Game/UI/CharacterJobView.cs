/*
 * Passes the job slot an employee is assigned to into an array of job slot receivers, so each
 * child view shows that job.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CharacterJobView : EntityViewUI
    {
        [SerializeField]
        private DataReceiver<JobSlotReference>[] m_jobViews;

        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data) && ECS.Has<EmployeeTagComponent>(data);
        }
        /// <summary>
        /// The second parameter fills the position other views name instant and is forwarded
        /// unchanged to Clear.
        /// </summary>
        protected override void Refresh(IAnimationProcess process, bool refresh, CancellationToken cancellationToken)
        {
            // Unassigned employees reset the job views to an empty slot.
            if (JobSystemHelper.IsAssignedToBuilding(Data))
            {
                JobSlotReference slot = JobSystemHelper.GetAssignedSlot(Data);
                m_jobViews.Setup(slot);
            }
            else
            {
                m_jobViews.Clear(process, refresh);
            }
        }
    }
}
