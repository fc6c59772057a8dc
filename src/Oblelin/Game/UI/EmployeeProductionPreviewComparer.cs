/*
 * Previews what a job slot would produce with a candidate employee instead of its current
 * occupant. ApplyComparison computes both production values for the same building and slot index
 * and shows the candidate's value in the integer text. It then sets Higher, Lower or Same from the
 * difference between the two values. Clearing resets the state to Same and leaves the text
 * unchanged.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EmployeeProductionPreviewComparer : ViewComparer<Entity, JobSlotReference>, IUIEnumEventProvider<EmployeeProductionPreviewComparer.ProductionDifference>
    {
        private enum ProductionDifference
        {
            Lower,
            Same,
            Higher
        }

        [SerializeField] private IntegerTextTarget m_productionPoint = null;

        protected override void ApplyComparison(Entity sourceData, JobSlotReference compareData, bool instant, IAnimationProcess process)
        {
            int baseProduction = ProductionUtils.CalculateEmployeeProvidedProduction(compareData.Building, compareData.Data.CompanionEntity, compareData.Index);
            int newEmployeeProduction = ProductionUtils.CalculateEmployeeProvidedProduction(compareData.Building, sourceData, compareData.Index);
            int difference = newEmployeeProduction - baseProduction;

            // An instant comparison sets the number directly; otherwise the text change is
            // animated as part of the process.
            if (instant) m_productionPoint.SetInstant(newEmployeeProduction);
            else m_productionPoint.Set(newEmployeeProduction, process);

            // For example, an occupant value of 4 and a candidate value of 6 give a difference of
            // 2, so the text shows 6 and the state is Higher.
            if (difference > 0)
            {
                process.Add(Dispatcher.SetState(ProductionDifference.Higher, instant));
            }
            else if (difference < 0)
            {
                process.Add(Dispatcher.SetState(ProductionDifference.Lower, instant));
            }
            else
            {
                process.Add(Dispatcher.SetState(ProductionDifference.Same, instant));
            }
        }

        protected override void ClearComparison(bool instant, IAnimationProcess process)
        {
            process.Add(Dispatcher.SetState(ProductionDifference.Same, instant));
        }
    }
}
