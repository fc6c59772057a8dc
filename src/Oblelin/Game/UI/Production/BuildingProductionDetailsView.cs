/*
 * Fills a building's production breakdown panel. On each refresh it asks ProductionUtils for the
 * details of the bound entity and writes each factor, then the total, into that factor's own
 * number target, hiding optional rows that would not change anything.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    public class BuildingProductionDetailsView : EntityViewUI
    {
        [SerializeField]
        private NumberTarget m_defaultProduction;
        [SerializeField]
        private Option<NumberTarget> m_researchBonus;
        [SerializeField]
        private Option<NumberTarget> m_researchMultiplier;
        [SerializeField]
        private NumberTarget m_buildingQuality;
        [SerializeField]
        private NumberTarget m_energyEfficiency;
        [SerializeField]
        private Option<NumberTarget> m_employeeHappiness;
        [SerializeField]
        private NumberTarget m_totalProduction;

        /// <summary>
        /// The animation process, instant flag and token are not used. Every target is filled from
        /// a single details snapshot, so the factors and the total shown all come from the same
        /// calculation.
        /// </summary>
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var productionDetails = ProductionUtils.GetProductionDetails(Data);

            m_defaultProduction.Set(productionDetails.DefaultProduction);
            // Optional rows are enabled only when their factor has an effect. A bonus of 0 or a
            // multiplier of 1 hides the row, while a multiplier of 1.2 shows it.
            m_researchBonus.WithState(productionDetails.ResearchBonus != 0).Set(productionDetails.ResearchBonus);
            m_researchMultiplier.WithState(productionDetails.ResearchMultiplier != 1).Set(productionDetails.ResearchMultiplier);
            m_buildingQuality.Set(productionDetails.BuildingQuality);
            m_energyEfficiency.Set(productionDetails.EnergyEfficiency);
            // The happiness row is enabled by whether staff is assigned, not by the multiplier's
            // value.
            m_employeeHappiness.WithState(JobSystemHelper.HasStaffAssigned(Data)).Set(productionDetails.EmployeeHappinessMultiplier);
            m_totalProduction.Set(productionDetails.TotalProduction);
        }
    }
}
