/*
 * Read-only view of a production module's daily points: total and used, an overflow flag, the
 * owning module and building entities, and an update event.
 */
using System;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public interface IProductionPointDataProvider
    {
        public Entity ModuleEntity { get; }
        public Entity BuildingEntity { get; }
        public int TotalDailyPoint { get; }
        public int UsedDailyPoint { get; }

        public bool HasOverflowPoints { get; }

        public event Action OnDataUpdated;
    }
}
