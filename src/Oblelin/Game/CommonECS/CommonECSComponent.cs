/*
 * ECS data naming the storage an entity takes inputs from and sends outputs to, plus buffers
 * listing resources by config id, amount and level.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Unity.Entities;

namespace Oblelin.Game.CommonECS
{
    public struct InputStorageComponent : IComponentData
    {
        public StorageType Value;
    }

    public struct OutputStorageComponent : IComponentData
    {
        public StorageType Value;
    }

    /// <summary>
    /// Inputs and outputs share one layout but are distinct buffer types, so one entity can carry
    /// both lists.
    /// </summary>
    public struct ResourceInput : IBufferElementData
    {
        public ConfigId Value;
        public int Amount;
        public int Level;
    }

    public struct ResourceOutput : IBufferElementData
    {
        public ConfigId Value;
        public int Amount;
        public int Level;
    }
}
