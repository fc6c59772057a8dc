/*
 * Sets the dispatcher state to True when the job slot's config lists the given proficiency among
 * its preferred proficiencies, and to False otherwise. Clearing sets the state to False, the same
 * as no match.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{    
    public class JobProficiencyComparer : ViewComparer<ProficiencyType, JobSlotReference>
    {        
        protected override void ApplyComparison(ProficiencyType sourceData, JobSlotReference compareData, 
            bool instant, IAnimationProcess process)
        {
            bool isProficient = false;
            
            var proficiencies = compareData.Config.PreferredProficiencies;
                    
            // A linear scan that stops at the first match. An empty list leaves the result false.
            for(int i = 0; i < proficiencies.Count; i++)
            {
                if(proficiencies[i] != sourceData)
                {
                    continue;
                }

                isProficient = true;
                break;
            }

            process.Add(Dispatcher.SetState(isProficient ? HasProficiency.True : HasProficiency.False, instant));       
        }

        protected override void ClearComparison(bool instant, IAnimationProcess process)
        {
            process.Add(Dispatcher.SetState(HasProficiency.False, instant));
        }

        private enum HasProficiency
        {
            True,
            False
        }
    }    
}
