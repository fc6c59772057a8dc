/*
 * Shows the end-of-day energy figures: efficiency, stored energy and storage size are written
 * directly. Their three increases go to comparison views that share the caller's animation
 * process, instant flag and cancellation token, so they animate together with the rest of the
 * report.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.TurnReport;
using System.Threading;

namespace Oblelin.Game.UI
{
    public class EndOfDayEnergyView : ViewUI<TurnReportEnergyData>
    {
        [UnityEngine.SerializeField]
        private NumberTarget m_efficiency;
        [UnityEngine.SerializeField]
        private TextTarget m_stored;
        [UnityEngine.SerializeField]
        private TextTarget m_storageSize;

        [UnityEngine.SerializeField]
        private ValueComparisonView m_efficiencyIncrease;
        [UnityEngine.SerializeField]
        private ValueComparisonView m_storageIncrease;
        [UnityEngine.SerializeField]
        private ValueComparisonView m_storageSizeIncrease;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_efficiency.Set(Data.EnergyEfficiency);
            m_stored.Set(Data.Stored);
            m_storageSize.Set(Data.StorageSize);
            m_efficiencyIncrease.Setup(Data.EfficiencyIncrease, process, instant, cancellationToken);
            m_storageIncrease.Setup(Data.StorageIncrease, process, instant, cancellationToken);
            m_storageSizeIncrease.Setup(Data.StorageSizeIncrease, process, instant, cancellationToken);
        }
    }
}
