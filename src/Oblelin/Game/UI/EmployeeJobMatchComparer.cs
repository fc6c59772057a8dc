/*
 * Shows whether a candidate employee entity is a perfect match for a job slot, as a PerfectMatch
 * or NotMatch state. Clearing resets the state to NotMatch.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EmployeeJobMatchComparer : ViewComparer<Entity, JobSlotReference>, IUIEnumEventProvider<EmployeeJobMatchComparer.JobMatch>
    {
        private enum JobMatch
        {
            NotMatch,
            PerfectMatch,
        }

        protected override void ApplyComparison(Entity sourceData, JobSlotReference compareData, bool instant, IAnimationProcess process)
        {
            // A candidate that no longer exists produces no dispatch at all, so the state shown
            // before stays in place.
            if (!ECS.Exists(sourceData)) return;
            var match = JobSystemHelper.MatchJob(sourceData, compareData, true) ? JobMatch.PerfectMatch : JobMatch.NotMatch;
            process.Add(Dispatcher.SetState(match, instant));
        }

        protected override void ClearComparison(bool instant, IAnimationProcess process)
        {
            process.Add(Dispatcher.SetState(JobMatch.NotMatch, instant));
        }
    }
}
