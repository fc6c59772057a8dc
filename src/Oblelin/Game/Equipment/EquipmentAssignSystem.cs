/*
 * Keeps each character entity's EquipmentBufferData buffer, indexed by slot number, in step with a
 * reverse index from item instance to its holder and slot. Equip and unequip calls write the
 * buffer, update that index and broadcast ITEM_EQUIPPED or ITEM_UNEQUIPPED; item data is looked up
 * in the Warehouse storage. Emptying the primary weapon slot normally installs a per-entity
 * default weapon built from GameConfiguration and cached here. ForceRefresh rebuilds the reverse
 * index from the ECS buffers, and Clear drops both caches.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Game.Combat.Scripts.Equipment.Base;
using Unity.Entities;

namespace Oblelin.Game.Equipment
{
    [SingletonHasGameDataAttribute]
    public class EquipmentAssignSystem : Singleton<EquipmentAssignSystem>
    {
        /// <summary>
        /// Maps each slot to the config base type it accepts; both weapon slots share
        /// BaseWeaponConfig and both accessory slots share AccessoryConfig.
        /// </summary>
        public static readonly Dictionary<global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot, System.Type> EQUIPMENT_TYPE =
                new Dictionary<global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot, System.Type>
                                {[global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.PrimaryWeapon] = typeof(global::Game.Combat.Scripts.Weapons_New.Weapons.BaseWeaponConfig),
                                        [global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.SecondaryWeapon] = typeof(global::Game.Combat.Scripts.Weapons_New.Weapons.BaseWeaponConfig),
                                        [global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Armor] = typeof(global::Game.Combat.Scripts.Armor.Base.ArmorConfig),
                                        [global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Helmet] = typeof(global::Game.Combat.Scripts.Helmet.Base.HelmetConfig),
                                        [global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Backpack] = typeof(global::Game.Combat.Scripts.Backpack.Base.BackpackConfig),
                                        [global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Artifact] = typeof(global::Game.Combat.Scripts.Artifact.Base.ArtifactConfig),
                                        [global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.PrimaryAccessory] = typeof(global::Game.Combat.Scripts.Accessory.Base.AccessoryConfig),
                                        [global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.SecondaryAccessory] = typeof(global::Game.Combat.Scripts.Accessory.Base.AccessoryConfig)};

        /// <summary>
        /// Reverse index from instance ID to the entity and slot holding it; GiveEquipmentTo uses
        /// it so that equipping an item first pulls it off its previous holder.
        /// </summary>
        private Dictionary<ItemInstanceID, EquipmentUserInfo> m_assignedEquipment = new Dictionary<ItemInstanceID, EquipmentUserInfo>();
        public IReadOnlyDictionary<ItemInstanceID, EquipmentUserInfo> AssignedEquipment => m_assignedEquipment;

        /// <summary>
        /// Default weapon per entity, filled lazily by GetDefaultWeapon; an Empty result is cached
        /// too.
        /// </summary>
        private Dictionary<Entity, ItemStackInstance> m_entityDefaultWeapons = new Dictionary<Entity, ItemStackInstance>();

        public void Clear()
        {
            m_assignedEquipment.Clear();
            m_entityDefaultWeapons.Clear();
        }

        /// <summary>
        /// Unequips every slot whose Warehouse item the entity no longer meets the attribute
        /// requirements for; empty slots and IDs not found in the Warehouse are left untouched.
        /// Buffer index i is cast straight to EquipmentSlot.
        /// </summary>
        public void RemoveIllegalEquipments(Entity entity)
        {
            var equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(entity);
            var itemInventory = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            for(int i = 0; i < equipmentBuffer.Length; i++)
            {
                var itemInstanceID = equipmentBuffer[i].ItemInstanceID;
                if(itemInstanceID == ItemInstanceID.EmptyID)
                {
                    continue;
                }

                if(!itemInventory.TryGetInstance(itemInstanceID, out var instance))
                {
                    continue;
                }

                var canEquip = CanGiveEquipmentTo(instance, entity);
                if(!canEquip)
                {
                    RemoveEquipmentFrom(entity, (global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot)i);
                }
            }
        }

        /// <summary>
        /// For every CharacterAttribute value, compares the requirement at the instance's current
        /// level with the entity's attribute and fails on the first that exceeds it; e.g. a
        /// requirement of 12 against an attribute of 10 returns false, while equal values pass. The
        /// instance's config is expected to be an EquipmentItemConfig.
        /// </summary>
        public bool CanGiveEquipmentTo(ItemStackInstance equipmentInstance, Entity entity)
        {
            var characterAttributesComponent = ECS.Get<CharacterAttributesComponent>(entity);
            var requirements = (equipmentInstance.Config as EquipmentItemConfig).EquipmentConfig.AttributesRequirements;
            var level = equipmentInstance.CurrentLevel;
            foreach(CharacterAttribute characterAttribute in System.Enum.GetValues(typeof(CharacterAttribute)))
            {
                if(requirements.Get(characterAttribute, level) > characterAttributesComponent.Get(characterAttribute))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An empty ID, or one missing from the Warehouse, clears the slot instead of equipping.
        /// </summary>
        public void GiveMaybeEmptyEquipmentTo(ItemInstanceID equipmentInstanceID, Entity entity,
                global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot slot)
        {
            var itemInventory = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            if(equipmentInstanceID != ItemInstanceID.EmptyID && itemInventory.TryGetInstance(equipmentInstanceID, out var instance))
            {
                GiveEquipmentTo(instance, entity, slot);
            }
            else
            {
                RemoveEquipmentFrom(entity, slot);
            }
        }

        /// <summary>
        /// Writes the instance's ID, config, level and rarity into the slot's element, records the
        /// holder in the reverse index (overwriting any earlier entry) and broadcasts
        /// ITEM_EQUIPPED. Whatever was in the slot is not removed first.
        /// </summary>
        private void InstallEquipmentInBuffer(DynamicBuffer<EquipmentBufferData> equipmentBuffer,
                ItemStackInstance equipmentInstance, Entity entity,
                global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot slot)
        {
            // Buffer elements are structs, so the element is copied out, edited and written back;
            // editing bufferData alone would leave the buffer unchanged.
            var bufferData = equipmentBuffer[(int)slot];
            bufferData.ItemInstanceID = equipmentInstance.InstanceID;
            bufferData.ConfigID = equipmentInstance.ItemConfigId;
            bufferData.Level = equipmentInstance.CurrentLevel;
            bufferData.Rarity = equipmentInstance.Rarity;
            equipmentBuffer[(int)slot] = bufferData;

            m_assignedEquipment[equipmentInstance.InstanceID] =
                    new EquipmentUserInfo {Entity = entity, Slot = slot};

            // 发布装备生效事件, 可以处理特效和音效
            EventBus.Broadcast(EquipmentEvents.ITEM_EQUIPPED, (entity, equipmentInstance), entity);
        }

        /// <summary>
        /// Equips an instance into a slot, first detaching it from wherever it was and taking out
        /// the slot's current item. Example: X sits in this entity's SecondaryWeapon and Y in
        /// PrimaryWeapon; equipping X to PrimaryWeapon removes X from SecondaryWeapon, removes Y
        /// without a substitute, installs X, then reinstalls Y into SecondaryWeapon if Y was
        /// tracked and is in the Warehouse, so the two trade places.
        /// </summary>
        public void GiveEquipmentTo(ItemStackInstance equipmentInstance, Entity characterEntity,
                global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot slot)
        {
            var equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(characterEntity);
            var equipmentInstanceID = equipmentInstance.InstanceID;
            var oldEquipmentSlotIndex = -1;

            // Finds whether this entity already wears the instance; the slot index is kept for the
            // swap at the end.
            for(int i = 0; i < equipmentBuffer.Length; i++)
            {
                if(equipmentBuffer[i].ItemInstanceID == equipmentInstanceID)
                {
                    RemoveEquipmentFrom(characterEntity, (global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot)i);
                    oldEquipmentSlotIndex = i;
                    break;
                }
            }

            // Covers the instance being held by another entity; if the loop above already removed
            // it, the entry is gone and this does nothing.
            if(m_assignedEquipment.TryGetValue(equipmentInstanceID, out var oldEquipmentUsageInfo))
            {
                RemoveEquipmentFrom(oldEquipmentUsageInfo.Entity, oldEquipmentUsageInfo.Slot);
            }

            // Stays EmptyID when the target slot is empty or its item was not in the reverse
            // index, and then nothing is swapped back.
            var oldEquipmentInstanceID = ItemInstanceID.EmptyID;
            if(equipmentBuffer[(int)slot].ItemInstanceID != ItemInstanceID.EmptyID)
            {
                // 替换时, 老装备不能消耗
                oldEquipmentInstanceID = RemoveEquipmentFrom(characterEntity, slot, true);
            }

            // 安装新装备
            InstallEquipmentInBuffer(equipmentBuffer, equipmentInstance, characterEntity, slot);

            // 废弃
            if(oldEquipmentSlotIndex >= 0)
            {
                // Swap back only when the instance came from another slot of this same entity and
                // the displaced item is still in the Warehouse.
                var playerStorage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
                if(oldEquipmentInstanceID != ItemInstanceID.EmptyID &&
                   playerStorage.TryGetInstance(oldEquipmentInstanceID, out var oldEquipmentInstance))
                {
                    InstallEquipmentInBuffer(equipmentBuffer, oldEquipmentInstance, characterEntity,
                            (global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot)oldEquipmentSlotIndex);
                }
            }
        }

        /// <param name="skipFakePrimarySubstiute">如果是PrimaryWeapon会有替身机制</param>
        public ItemInstanceID RemoveEquipmentFrom(Entity entity,
                global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot slot,
                bool skipFakePrimarySubstiute = false)
        {
            // Clears the slot's ID and config and returns the removed instance ID, or EmptyID when
            // the old ID was not tracked in the reverse index. For PrimaryWeapon, unless
            // skipFakePrimarySubstiute is true, the default weapon is installed at once, which
            // broadcasts ITEM_EQUIPPED before this method's ITEM_UNEQUIPPED.
            var equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(entity);
            var bufferData = equipmentBuffer[(int)slot];
            var oldItemInstanceID = bufferData.ItemInstanceID;

            bufferData.ItemInstanceID = ItemInstanceID.EmptyID;
            bufferData.ConfigID = ConfigId.Empty;
            equipmentBuffer[(int)slot] = bufferData;

            var removedItemInstanceID = ItemInstanceID.EmptyID;
            if(m_assignedEquipment.ContainsKey(oldItemInstanceID))
            {
                removedItemInstanceID = oldItemInstanceID;
                m_assignedEquipment.Remove(oldItemInstanceID);
            }

            // 如果是主武器, 会安装替身武器
            if(slot == global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.PrimaryWeapon &&
               skipFakePrimarySubstiute == false)
            {
                // The substitute comes from the per-entity cache and is tracked in the reverse
                // index like any other equipped instance.
                var substituteWeapon = GetDefaultWeapon(entity);
                if(substituteWeapon != ItemStackInstance.Empty)
                {
                    InstallEquipmentInBuffer(equipmentBuffer, substituteWeapon, entity, slot);
                }
            }

            // 发布装备失效事件, 可以处理特效和音效
            EventBus.Broadcast(EquipmentEvents.ITEM_UNEQUIPPED, (entity, slot), entity);
            return removedItemInstanceID;
        }

        public ItemStackInstance GetEquippedItemInstance(Entity entity,
                global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot slot)
        {
            // Returns Empty when the slot index is at or past the buffer length.
            var equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(entity);
            if((int)slot >= equipmentBuffer.Length)
            {
                return ItemStackInstance.Empty;
            }

            var itemInstanceID = equipmentBuffer[(int)slot].ItemInstanceID;
            var itemInventory = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            itemInventory.TryGetInstance(itemInstanceID, out var instance);
            return instance;
        }

        public bool TryGetRelatedSlotForEquipmentConfig(EquipmentItemConfig equipmentItemConfig,
                out global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot slot)
        {
            // Returns the first slot, in dictionary enumeration order, whose type equals the
            // config's type or is a base of it; since the weapon pair and the accessory pair each
            // share a type, only one slot of each pair can come back. On no match the out slot is
            // set to PrimaryWeapon and false is returned.
            var configType = equipmentItemConfig.EquipmentConfig.GetType();
            foreach(var kv in EQUIPMENT_TYPE)
            {
                if(kv.Value == configType || configType.IsSubclassOf(kv.Value))
                {
                    slot = kv.Key;
                    return true;
                }
            }

            slot = global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.PrimaryWeapon;
            return false;
        }

        /// <summary>
        /// Returns the cached substitute for the entity, creating a one-item stack of
        /// GameConfiguration's DefaultWeapon on first request; with no default configured, Empty is
        /// cached and returned.
        /// </summary>
        public ItemStackInstance GetDefaultWeapon(Entity entity)
        {
            if(m_entityDefaultWeapons.TryGetValue(entity, out var instance))
            {
                return instance;
            }

            instance = ItemStackInstance.Empty;
            if(GameConfiguration.Instance.DefaultWeapon)
            {
                instance = new ItemStackInstance(GameConfiguration.Instance.DefaultWeapon, 1);
            }

            m_entityDefaultWeapons[entity] = instance;
            return instance;
        }

        /// <summary>
        /// 强刷QuipmentAssignment索引
        /// Load的时候使用, 场景切换的时候不使用
        /// </summary>
        public void ForceRefresh()
        {
            // Starts from an empty index and also drops the default weapon cache, then scans every
            // entity with CharacterAttributesComponent that has an equipment buffer. When one
            // instance ID appears in several slots, the first entity and slot scanned keep the
            // entry.
            Clear();

            var characterQuery = ECS.CreateReadOnlyQuery<CharacterAttributesComponent>();
            var characterEntities = characterQuery.ToEntityArray(Unity.Collections.Allocator.Temp);
            var characterCount = characterEntities.Length;
            for(int i = 0; i < characterCount; i++)
            {
                var characterEntity = characterEntities[i];
                if(ECS.HasDynamicBuffer<EquipmentBufferData>(characterEntity))
                {
                    var equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(characterEntity);
                    var bufferSize = equipmentBuffer.Length;
                    for(int j = 0; j < bufferSize; j++)
                    {
                        var bufferData = equipmentBuffer[j];
                        if(!m_assignedEquipment.ContainsKey(bufferData.ItemInstanceID))
                        {
                            m_assignedEquipment.Add(bufferData.ItemInstanceID, new EquipmentUserInfo
                            {
                                Entity = characterEntity,
                                Slot = (global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot)j
                            });
                        }
                    }
                }
            }

            // The Temp allocation has to be disposed before the method returns.
            characterEntities.Dispose();
        }

        /// <summary>
        /// Unequips every non-empty slot; PrimaryWeapon is refilled with the default weapon when
        /// one exists, since the removal keeps the substitute rule.
        /// </summary>
        public void RemoveAllEquipment(Entity character)
        {
            var equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(character);
            for(int i = 0; i < equipmentBuffer.Length; i++)
            {
                if(equipmentBuffer[i].ItemInstanceID != ItemInstanceID.EmptyID)
                {
                    RemoveEquipmentFrom(character, (global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot)i);
                }
            }
        }

        protected override void OnDestroy()
        {
            Clear();
        }
    }

    /// <summary>
    /// Payloads: entity plus equipped instance, or entity plus emptied slot; EquipmentAssignSystem
    /// broadcasts both.
    /// </summary>
    public class EquipmentEvents
    {
        public static readonly EventBusEvent<(Entity, ItemStackInstance)> ITEM_EQUIPPED = new EventBusEvent<(Entity, ItemStackInstance)>();
        public static readonly EventBusEvent<(Entity, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot)> ITEM_UNEQUIPPED = new EventBusEvent<(Entity, global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot)>();
    }
}
