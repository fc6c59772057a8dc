using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Game.Combat.Scripts.Equipment.Base;
using Unity.Entities;

namespace Oblelin.Game.Achievements
{
    /// <summary>
    /// This class is designed for EquipmentAchievement, which is used to complete the corresponding achievements by listening to events.
    /// </summary>
    public class EquipmentAchievementData : AchievementData
    {
        /// <summary>
        /// Equipment achievement config.
        /// </summary>
        private EquipmentAchievementConfig m_equipmentAchievementConfig;

        /// <summary>
        /// Player entity the equip listener is currently scoped to.
        /// </summary>
        private Entity m_registeredPlayerEntity;

        /// <summary>
        /// Equipment achievement data constructor.
        /// </summary>
        /// <param name="achievementConfig">EquipmentAchievement config.</param>
        public EquipmentAchievementData(AchievementConfig achievementConfig)
        {
            // Equipment listeners need the player entity as context, so registration waits for
            // PLAYER_CREATED instead of happening here.
            m_achievementConfig = m_equipmentAchievementConfig = (EquipmentAchievementConfig)achievementConfig;

            // Register a listener to determine when the player is created.
            EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        }

        /// <summary>
        /// Destroys the achievement data.
        /// </summary>
        public override void DestroyAchievementData()
        {
            // The player-created listener is added in the constructor, not in RegisterEvents, so
            // it is removed here separately.
            base.DestroyAchievementData();

            // Remove the listener to notification of player creation.
            EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        }

        /// <summary>
        /// Called when PLAYER_CREATED is notified.
        /// </summary>
        private void OnPlayerCreated()
        {
            // PLAYER_CREATED can fire more than once, for example after a new spawn; the
            // IsRegistered guard in RegisterEvents keeps listeners from doubling, and a new
            // player entity moves the listener over to it.
            if (IsRegistered() && m_registeredPlayerEntity != Singleton<GameData>.Instance.PlayerEntity)
            {
                UnregisterEvents();
            }

            RegisterEvents();
        }

        /// <summary>
        /// Registers the event.
        /// </summary>
        protected override void RegisterEvents()
        {
            // Make sure that the events have not been registered before registering the event.
            if (IsRegistered())
            {
                // Returning before the base call also skips base registration, so the whole
                // registration happens once.
                return;
            }
            
            base.RegisterEvents();

            // The listener is scoped to the player entity read at this moment, so only that
            // entity's equip events reach OnEquipEquipment.
            Entity playerEntity = Singleton<GameData>.Instance.PlayerEntity;
            m_registeredPlayerEntity = playerEntity;

            switch (m_equipmentAchievementConfig.EquipmentAchievementType)
            {
                case EquipmentAchievementType.EquipSecondaryWeapon:
                case EquipmentAchievementType.EquipHelmetAndArmor:
                case EquipmentAchievementType.EpicItemReceived:
                case EquipmentAchievementType.FullEpicGear:
                case EquipmentAchievementType.LegendaryItemReceived:
                    EventBus.WithContext(playerEntity)
                        .AddListener<(Entity, ItemStackInstance)>(EquipmentEvents.ITEM_EQUIPPED, OnEquipEquipment);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Unregisters the event.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            // Removal uses the player entity the listener was registered with, so the scoped
            // listener is found even if the player entity has changed since.
            Entity playerEntity = m_registeredPlayerEntity;
            
            switch (m_equipmentAchievementConfig.EquipmentAchievementType)
            {
                case EquipmentAchievementType.EquipSecondaryWeapon:
                case EquipmentAchievementType.EquipHelmetAndArmor:
                case EquipmentAchievementType.EpicItemReceived:
                case EquipmentAchievementType.FullEpicGear:
                case EquipmentAchievementType.LegendaryItemReceived:
                    EventBus.WithContext(playerEntity)
                        .RemoveListener<(Entity, ItemStackInstance)>(EquipmentEvents.ITEM_EQUIPPED, OnEquipEquipment);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Called when ITEM_EQUIPPED is notified.
        /// </summary>
        private void OnEquipEquipment((Entity, ItemStackInstance) eventData)
        {
            // Slot checks read the whole buffer again on each equip. The received-item kinds look
            // only at the item just equipped.
            switch (m_equipmentAchievementConfig.EquipmentAchievementType)
            {
                case EquipmentAchievementType.EquipSecondaryWeapon:
                    CheckSecondaryWeaponEquipped();
                    break;
                case EquipmentAchievementType.EquipHelmetAndArmor:
                    CheckHelmetAndArmorEquipped();
                    break;
                case EquipmentAchievementType.EpicItemReceived:
                    CheckEpicItemReceived(eventData.Item2);
                    break;
                case EquipmentAchievementType.FullEpicGear:
                    CheckFullEpicGear();
                    break;
                case EquipmentAchievementType.LegendaryItemReceived:
                    CheckLegendaryItemReceived(eventData.Item2);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Checks the equipment status of the corresponding equipment slot.
        /// </summary>
        /// <param name="equipmentSlots">Equipment slots.</param>
        /// <param name="itemRarityRequired">Minimum item rarity required.</param>
        /// <returns>True if equipped and false if not equipped.</returns>
        private bool CheckEquipmentItem(int[] equipmentSlots, ItemRarity itemRarityRequired = ItemRarity.Poor)
        {
            // Indexes in equipmentSlots are positions in the player's equipment buffer, not item
            // IDs.
            DynamicBuffer<EquipmentBufferData> equipmentBuffers = ECS.GetDynamicBuffer<EquipmentBufferData>(Singleton<GameData>.Instance.PlayerEntity);
            
            for (int i = 0; i < equipmentSlots.Length; i++)
            {
                // A slot index past the buffer end counts as not equipped instead of throwing.
                if (equipmentSlots[i] >= equipmentBuffers.Length)
                {
                    return false;
                }

                EquipmentBufferData equipmentBufferData = equipmentBuffers[equipmentSlots[i]];
                ItemInstanceID itemInstanceID = equipmentBufferData.ItemInstanceID;
                
                // One empty slot fails the whole set, so every listed slot must be filled.
                if (equipmentBufferData.ConfigID == ConfigId.Empty)
                {
                    return false;
                }

                // The rarity check runs only above Poor. An item that cannot be found in the
                // warehouse is not rejected, so it passes the rarity test.
                if (itemRarityRequired > ItemRarity.Poor && Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse).TryGetInstance(itemInstanceID, out ItemStackInstance itemStackInstance)
                    && itemStackInstance.Rarity < itemRarityRequired)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the secondary weapon equipped.
        /// </summary>
        private void CheckSecondaryWeaponEquipped()
        {
            // This checks buffer slot 1 only.
            int[] equipmentSlots = new[] {1};

            if (CheckEquipmentItem(equipmentSlots))
            {
                CompleteAchievement();
            }
        }

        /// <summary>
        /// Checks the helmet and armor equipped.
        /// </summary>
        private void CheckHelmetAndArmorEquipped()
        {
            // Both buffer slots 3 and 2 must be filled for this achievement.
            int[] equipmentSlots = new[] {3, 2};

            if (CheckEquipmentItem(equipmentSlots))
            {
                CompleteAchievement();
            }
        }

        /// <summary>
        /// Checks the epci item received.
        /// </summary>
        private void CheckEpicItemReceived(ItemStackInstance itemStackInstance)
        {
            // Only the item just equipped is tested, and any rarity at or above Elite counts.
            if (itemStackInstance.Config.Rarity >= ItemRarity.Elite)
            {
                CompleteAchievement();
            }
        }

        /// <summary>
        /// Checks the full epic gear.
        /// </summary>
        private void CheckFullEpicGear()
        {
            // The eight listed buffer slots must all be filled and each must meet the rarity
            // passed below.
            int[] equipmentSlots = new[]
            {
                0,
                1,
                3,
                2,
                4,
                6,
                7,
                5
            };

            // The minimum rarity passed here is Elite.
            if (CheckEquipmentItem(equipmentSlots, ItemRarity.Elite))
            {
                CompleteAchievement();
            }
        }

        /// <summary>
        /// Checks the legendary item received.
        /// </summary>
        private void CheckLegendaryItemReceived(ItemStackInstance itemStackInstance)
        {
            // This needs Unique exactly. Using == means a higher rarity, if one exists, would not
            // count.
            if (itemStackInstance.Config.Rarity == ItemRarity.Unique)
            {
                CompleteAchievement();
            }
        }

        /// <summary>
        /// Retroactive completion check for Equipment achievements.
        /// </summary>
        public override void RetroactiveCompletionCheck()
        {
            Entity playerEntity = Singleton<GameData>.Instance.PlayerEntity;

            // The received-item kinds depend on the equip event's item, so there is no state to
            // recheck here and they fall to default.
            switch (m_equipmentAchievementConfig.EquipmentAchievementType)
            {
                case EquipmentAchievementType.EquipSecondaryWeapon:
                    CheckSecondaryWeaponEquipped();
                    break;
                case EquipmentAchievementType.EquipHelmetAndArmor:
                    CheckHelmetAndArmorEquipped();
                    break;
                case EquipmentAchievementType.FullEpicGear:
                    CheckFullEpicGear();
                    break;
                default:
                    return;
            }
        }
    }
}
