/*
 * Snapshot of base energy totals, with per-config counts and production for producers and storage
 * buildings.
 */
using System.Collections.Generic;

namespace Oblelin.Game.Building
{
    public struct EnergyOverview
    {
        public Dictionary<BuildingConfig, EnergyProducerOverview> StorageBuildings;
        public Dictionary<BuildingConfig, EnergyProducerOverview> Producers;
        public int TotalProduction;
        /// <summary>
        /// Negative when consumption exceeds production: 40 produced and 55 consumed gives -15.
        /// </summary>
        public int TotalBalance => TotalProduction - Consumption;
        public int Consumption;
        public int StorageCount;
        public int StoredEnergy;
        public int StorageUsed;
        public int StorageCapacity;

        public struct EnergyProducerOverview
        {
            public int Count;
            public int Production;
        }
    }
}
