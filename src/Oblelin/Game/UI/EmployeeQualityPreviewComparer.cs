/*
 * Previews the quality a job slot would gain from a candidate employee compared with its current
 * occupant. It follows the same flow as the production preview, but the float quality values are
 * rounded to integers both for the display and for the Higher, Lower or Same state. Clearing
 * resets the state to Same and leaves the text unchanged.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EmployeeQualityPreviewComparer : ViewComparer<Entity, JobSlotReference>, IUIEnumEventProvider<EmployeeQualityPreviewComparer.QualityDifference>
    {
        private enum QualityDifference
        {
            Lower,
            Same,
            Higher
        }

        [SerializeField] private IntegerTextTarget m_productionPoint = null;

        protected override void ApplyComparison(Entity sourceData, JobSlotReference compareData, bool instant, IAnimationProcess process)
        {
            float baseQuality = BuildingQualityUtils.CalculateEmployeeProvidedQuality(compareData.Building, compareData.Data.CompanionEntity, compareData.Index);
            float newEmployeeQuality = BuildingQualityUtils.CalculateEmployeeProvidedQuality(compareData.Building, sourceData, compareData.Index);
            // The difference is rounded on its own, and Mathf.RoundToInt rounds halves to the even
            // integer. An occupant value of 3.4 and a candidate value of 3.9 give 0.5, which
            // rounds to 0, so the state is Same while the text shows 4.
            int difference = Mathf.RoundToInt(newEmployeeQuality - baseQuality);

            if (instant) m_productionPoint.SetInstant(Mathf.RoundToInt(newEmployeeQuality));
            else m_productionPoint.Set(Mathf.RoundToInt(newEmployeeQuality), process);

            if (difference > 0)
            {
                process.Add(Dispatcher.SetState(QualityDifference.Higher, instant));
            }
            else if (difference < 0)
            {
                process.Add(Dispatcher.SetState(QualityDifference.Lower, instant));
            }
            else
            {
                process.Add(Dispatcher.SetState(QualityDifference.Same, instant));
            }
        }

        protected override void ClearComparison(bool instant, IAnimationProcess process)
        {
            process.Add(Dispatcher.SetState(QualityDifference.Same, instant));
        }
    }
}
