/*
 * Shows the building quality that a job slot's assigned employee provides, rounded to an integer;
 * an empty slot shows 0 at once.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class JobSlotBuildingQualityView : ViewUI<JobSlotReference>
    {
        [SerializeField] IntegerTextTarget m_quality = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            if (Data.HasAssignedEmployee)
            {
                float buildingQuality = BuildingQualityUtils.CalculateEmployeeProvidedQuality(Data.Building, Data.Data.CompanionEntity, Data.Index);
                // Mathf.RoundToInt rounds halves to even, so 2.5 shows 2 and 3.5 shows 4.
                m_quality.Set(Mathf.RoundToInt(buildingQuality), process, instant);
            }
            else
            {
                m_quality.SetInstant(0);
            }
        }
    }
}
