/*
 * At the end of a day, copies the basecamp zone's energy figures from EnergySystemGroup into the
 * report. It then works out how much efficiency, stored energy and storage capacity changed since
 * the previous report. It registers no event listeners, so every value comes from this single
 * read.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Energy;
using Unity.Entities;

namespace Oblelin.Game.TurnReport
{
    public class EnergyReportSystem : ReportProvider<TurnReportEnergyData>
    {
        public override TurnReportEnergyData GetDefaultData()
        {
            return new TurnReportEnergyData()
            {
                Stored = 0,
                EnergyConsumed = 0,
                EnergyProduced = 0,
                StorageSize = 0,
            };
        }

        protected override void OnInitialize()
        {
        }

        protected override void OnDisposed()
        {
        }

        protected override void OnFinalize()
        {
            // Only the basecamp zone named in the game configuration is reported.
            var basecampId = SingletonScriptableObject<global::GameConfiguration>.Instance.BasecampZone;
            var energySystemGroup =  ECS.GetExistingSystem<EnergySystemGroup>();
            var overview = energySystemGroup.GetOverview(basecampId);

            m_current.EnergyEfficiency = energySystemGroup.GetZoneEnergySupplyRate(basecampId);
            m_current.EnergyConsumed = overview.Consumption;
            m_current.EnergyProduced = overview.TotalProduction;
            m_current.StorageSize = overview.StorageCapacity;
            m_current.Stored = overview.StoredEnergy;

            // Previous returns the default data when there is no history, so on the first day each
            // increase equals the raw value. For example, 120 stored against a previous 80 gives a
            // StorageIncrease of 40.
            var previous = Previous;
            m_current.EfficiencyIncrease = m_current.EnergyEfficiency - Previous.EnergyEfficiency;
            m_current.StorageIncrease = m_current.Stored - previous.Stored;
            m_current.StorageSizeIncrease = m_current.StorageSize - previous.StorageSize;
        }
    }
}
