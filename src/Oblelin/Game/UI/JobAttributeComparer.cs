/*
 * Compares a character attribute value with the same attribute of the employee assigned to a job
 * slot, and sets the dispatcher state from the difference. Clearing sets the state to Equal.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]        
    public class JobAttributeComparer : ViewComparer<CharacterAttributeView.Parameters, JobSlotReference>
    {
        protected override void ApplyComparison(CharacterAttributeView.Parameters sourceData, JobSlotReference compareData, 
            bool instant, IAnimationProcess process)
        {
            // An unassigned slot compares against 0, so the difference is the source value itself.
            float compareValue = 0;
            
            if(compareData.HasAssignedEmployee)
            {
                compareValue = compareData.Data.CompanionEntity.Get<CharacterAttributesComponent>().Get(sourceData.Attribute);
            }

            // The float difference is truncated toward zero before conversion, so 2.6 gives 2 and
            // -0.4 gives 0.
            process.Add(Dispatcher.SetState(((int)(sourceData.Value - compareValue)).FromInt(), instant));       
        }

        protected override void ClearComparison(bool instant, IAnimationProcess process)
        {
            process.Add(Dispatcher.SetState(ComparisonResult.Equal, instant));
        }       
    }    
}
