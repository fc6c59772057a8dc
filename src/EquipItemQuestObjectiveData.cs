/*
 * Tracks a quest objective that is met by equipping gear, in one of two modes chosen by the
 * config's EquipItemQuestObjectiveType. In EquipItem mode, every ITEM_EQUIPPED event is checked
 * for one specific item on one specific character config. In PlayerEquipItemSlot mode, an
 * ITEM_EQUIPPED listener registered with the player entity as context rereads one slot of the
 * player's equipment buffer. The constructor subscribes, and OnQuestObjectiveCompleted or
 * DestroyQuestObjectiveData unsubscribes, each through a switch that must stay in step with the
 * constructor's. RetroactiveCompletionCheck runs the same tests against equipment that is already
 * worn.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Game.Combat.Scripts.Equipment.Base;
using Unity.Entities;
using static Oblelin.Engine.Events.EventBus;

public class EquipItemQuestObjectiveData : QuestObjectiveData
{
    /// <summary>
    /// Same object as the base m_questObjectiveConfig, kept with its concrete type so the mode,
    /// item, character config and slot can be read without casting.
    /// </summary>
    private EquipItemQuestObjectiveConfig m_equipItemQuestObjectiveConfig;

    public EquipItemQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig) : base(questObjectiveConfig)
    {
        // Both fields receive the cast config; a config of any other type throws
        // InvalidCastException here.
        m_questObjectiveConfig = m_equipItemQuestObjectiveConfig = (EquipItemQuestObjectiveConfig)questObjectiveConfig;

        Entity playerEntity = Singleton<GameData>.Instance.PlayerEntity;

        // Any other EquipItemQuestObjectiveType value subscribes nothing, and the removal switches
        // likewise do nothing for it.
        switch (m_equipItemQuestObjectiveConfig.EquipItemQuestObjectiveType)
        {
            case EquipItemQuestObjectiveType.EquipItem:
                AddListener<(Entity characterItemOwner, ItemStackInstance itemEquipped)>(EquipmentEvents.ITEM_EQUIPPED, OnItemEquipped);
                break;

            case EquipItemQuestObjectiveType.PlayerEquipItemSlot:
                WithContext(playerEntity).AddListener<(Entity characterItemOwner, ItemStackInstance itemEquipped)>(EquipmentEvents.ITEM_EQUIPPED, OnPlayerEquipEquipment);
                break;
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        // A completed objective already removed its listener in OnQuestObjectiveCompleted, so
        // removal here runs only for objectives torn down before completion.
        if (QuestObjectiveStatus != global::QuestObjectiveStatus.Completed)
        {
            Entity playerEntity = Singleton<GameData>.Instance.PlayerEntity;

            switch (m_equipItemQuestObjectiveConfig.EquipItemQuestObjectiveType)
            {
                case EquipItemQuestObjectiveType.EquipItem:
                    RemoveListener<(Entity characterItemOwner, ItemStackInstance itemEquipped)>(EquipmentEvents.ITEM_EQUIPPED, OnItemEquipped);
                    break;

                case EquipItemQuestObjectiveType.PlayerEquipItemSlot:
                    WithContext(playerEntity).RemoveListener<(Entity characterItemOwner, ItemStackInstance itemEquipped)>(EquipmentEvents.ITEM_EQUIPPED, OnPlayerEquipEquipment);
                    break;
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        Entity playerEntity = Singleton<GameData>.Instance.PlayerEntity;

        switch (m_equipItemQuestObjectiveConfig.EquipItemQuestObjectiveType)
        {
            case EquipItemQuestObjectiveType.EquipItem:
                RemoveListener<(Entity characterItemOwner, ItemStackInstance itemEquipped)>(EquipmentEvents.ITEM_EQUIPPED, OnItemEquipped);
                break;

            case EquipItemQuestObjectiveType.PlayerEquipItemSlot:
                WithContext(playerEntity).RemoveListener<(Entity characterItemOwner, ItemStackInstance itemEquipped)>(EquipmentEvents.ITEM_EQUIPPED, OnPlayerEquipEquipment);
                break;
        }
    }

    private void OnItemEquipped((Entity characterItemOwner, ItemStackInstance itemEquipped) eventArgs)
    {
        // Equip events whose owner has no CharacterEntityConfig are ignored.
        if (!ECS.HasConfig<CharacterEntityConfig>(eventArgs.characterItemOwner))
        {
            return;
        }

        CharacterEntityConfig characterEquippedItemConfig = ECS.GetConfig<CharacterEntityConfig>(eventArgs.characterItemOwner);

        // Both the equipped item's config and the owner's character config must equal the
        // configured ones; matching only one of them does not complete.
        if (eventArgs.itemEquipped.Config == m_equipItemQuestObjectiveConfig.Item && characterEquippedItemConfig == m_equipItemQuestObjectiveConfig.CharacterEntityConfig)
        {
            CompleteQuestObjective();
        }
    }

    private void OnPlayerEquipEquipment((Entity characterItemOwner, ItemStackInstance itemEquipped) eventArgs)
    {
        // The event payload is ignored; the slot is read again from the player's equipment buffer.
        CheckPlayerEquipSlot();
    }

    private void CheckPlayerEquipSlot()
    {
        // The EquipmentSlot enum value is used directly as an index into the player's equipment
        // buffer.
        int equipmentSlot = (int)m_equipItemQuestObjectiveConfig.EquipmentSlot;

        bool itemEquipped = CheckEquipmentItem(equipmentSlot);

        if (itemEquipped)
        {
            CompleteQuestObjective();
        }
    }
    /// <summary>
    /// Returns true when the slot holds any item. The rarity test runs only when itemRarityRequired
    /// is above Poor and the item is found in Warehouse storage; an item not found there passes.
    /// CheckPlayerEquipSlot passes the default Poor, so for it only the bounds and empty checks
    /// apply.
    /// </summary>
    private bool CheckEquipmentItem(int equipmentSlot, ItemRarity itemRarityRequired = ItemRarity.Poor)
    {
        DynamicBuffer<EquipmentBufferData> buffer = ECS.GetDynamicBuffer<EquipmentBufferData>(Singleton<GameData>.Instance.PlayerEntity);

        // Example: with a buffer of 3 entries, slot index 3 is out of range and returns false
        // instead of throwing.
        if (equipmentSlot >= buffer.Length)
        {
            return false;
        }

        EquipmentBufferData equipmentData = buffer[equipmentSlot];
        ItemInstanceID currentEquipmentId = equipmentData.ItemInstanceID;

        // A slot whose ConfigID is ConfigId.Empty holds nothing and does not count.
        if (equipmentData.ConfigID == ConfigId.Empty)
        {
            return false;
        }

        if (itemRarityRequired > ItemRarity.Poor && Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse).TryGetInstance(currentEquipmentId, out ItemStackInstance instance))
        {
            if (instance.Rarity < itemRarityRequired)
            {
                return false;
            }
        }

        return true;
    }

    protected override void RetroactiveCompletionCheck()
    {

        if (m_equipItemQuestObjectiveConfig.EquipItemQuestObjectiveType == EquipItemQuestObjectiveType.EquipItem)
        {
            // Looks up the single entity for the configured CharacterEntityConfig and scans every
            // slot of its equipment buffer for the configured item's Id, completing on the first
            // match.
            DynamicBuffer<EquipmentBufferData> buffer = ECS.GetDynamicBuffer<EquipmentBufferData>(ECS.GetSingletonByConfig(m_equipItemQuestObjectiveConfig.CharacterEntityConfig));

            for (int i = 0; i < buffer.Length; i++)
            {
                // A null Item never matches, so such a config cannot complete retroactively in
                // this mode.
                if (m_equipItemQuestObjectiveConfig.Item != null && buffer[i].ConfigID == m_equipItemQuestObjectiveConfig.Item.Id)
                {
                    CompleteQuestObjective();
                    break;
                }
            }
        }
        else if (m_equipItemQuestObjectiveConfig.EquipItemQuestObjectiveType == EquipItemQuestObjectiveType.PlayerEquipItemSlot)
        {
            CheckPlayerEquipSlot();
        }
    }
}
