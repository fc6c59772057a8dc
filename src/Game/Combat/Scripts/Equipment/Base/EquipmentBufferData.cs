/*
 * ECS dynamic buffer element describing one equipped item: its container index, instance id,
 * config id, level and rarity.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Unity.Entities;

namespace Game.Combat.Scripts.Equipment.Base
{
    public struct EquipmentBufferData : IBufferElementData
    {
        public int ContainerIndex;
        public ItemInstanceID ItemInstanceID;
        public ConfigId ConfigID;
        public int Level;
        public ItemRarity Rarity;
    }
}
