/*
 * Arguments for creating a production or a recycle job: owner entity, amount, input and output
 * storage, plus either the production config with a mastery modifier or the item to recycle.
 */
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public struct CreateProductionData
    {
        public ProductionConfig Config;
        public Entity Owner;
        public int Amount;
        public StorageType InputStorage;
        public StorageType OutputStorage;
        public float MasteryModifier;
    }

    public struct CreateRecycleProductionData
    {
        public ItemConfig Item;
        public Entity Owner;
        public int Amount;
        public StorageType InputStorage;
        public StorageType OutputStorage;
    }

    public enum RecycleType
    {
        Salvage,
        Disassemble,
        ProduceElectricity,
        /// <summary>
        /// None is set to 100, apart from the other values 0 to 2.
        /// </summary>
        None = 100
    }
}
