/*
 * Shows the production that a job slot's assigned employee provides, computed from the building,
 * the employee entity and the slot index.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Production;

namespace Oblelin.Game.UI
{
    public class JobSlotProductionView : ViewUI<JobSlotReference>
    {
        [UnityEngine.SerializeField] IntegerTextTarget m_production = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            if (Data.HasAssignedEmployee)
            {
                int production = ProductionUtils.CalculateEmployeeProvidedProduction(Data.Building, Data.Data.CompanionEntity, Data.Index);
                m_production.Set(production, process, instant);
            }
            else
            {
                // Without an employee, the value is set to 0 with no animation, whatever the
                // instant flag says.
                m_production.SetInstant(0);
            }
        }
    }
}
