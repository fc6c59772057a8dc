/*
 * Keeps a job slot when its configuration lists the given proficiency among its preferred
 * proficiencies.
 */
using Oblelin.Engine.UI;
using System.Linq;

namespace Oblelin.Game.UI
{
    public class JobSlotProficiencyFilter : ViewFilter<JobSlotReference, ProficiencyType>
    {
        protected override bool ApplyFilter(JobSlotReference data, ProficiencyType filterItem)
        {
            return data.Config.PreferredProficiencies.Contains(filterItem);
        }
    }
}
