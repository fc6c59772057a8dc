/*
 * System state capacity value, kept after entity destruction until it is removed explicitly.
 */
using Unity.Entities;

namespace Oblelin.Game.Storage
{
    public struct StorageCapacityComponent : ISystemStateComponentData
    {
        public int Capacity;
    }
}
