/*
 * ECS data for production buildings and their queue modules: progress toward a required amount,
 * counters, deposits and progress changes as plain ints, and buffers of queued and finished
 * production entities.
 */
using Oblelin.Engine;
using Unity.Entities;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Production
{
    public struct ProductionProgressComponent : IComponentData
    {
        /// <summary>
        /// Keeping DefaultRequired beside Required lets the working target differ while the base
        /// value stays available.
        /// </summary>
        public int DefaultRequired;
        public int Required;
        public int Current;
    }

    /// <summary>
    /// A system state component stays on an entity after it is destroyed until it is removed
    /// explicitly, so cleanup code can still read the active production.
    /// </summary>
    public struct ActiveProductionComponent : ISystemStateComponentData
    {
        public Entity Value;
    }

    public struct AddProductionToBuildingComponent : IComponentData
    {
        public int Value;
    }

    public struct ProductionCountComponent : IComponentData
    {
        public int Counter;
        public int Done;
    }

    public struct ManualCollectionComponent : IComponentData
    {
        public int Amount;
    }


    /// <summary>
    /// Also system state, so the queued list survives entity destruction until removed;
    /// FinishedProduction is an ordinary buffer.
    /// </summary>
    public struct QueuedProduction : ISystemStateBufferElementData
    {
        public Entity Value;
    }

    public struct FinishedProduction : IBufferElementData
    {
        public Entity Value;
    }

    /// <summary>
    /// Placed on production queue module entities. Describes that a particular production queue is able to produce recycling.
    /// </summary>
    public struct ProductionAddonComponent : IConfigComponentData
    {
        public ProductionBuildingType Type;
    }

    public struct ProductionBuildingComponent : IConfigComponentData
    {
        public int DefaultProduction;
        public int DefaultQueueSize;
        public ProductionBuildingType Type;
    }

    public enum ProductionBuildingType
    {
        Production,
        Farming,
        Cooking,
        Recycling
    }

    public struct ProductionDepositComponent : IComponentData
    {
        public int Value;
    }

    public struct ProductionProgressChangeComponent : IComponentData
    {
        public int Value;
    }
}
