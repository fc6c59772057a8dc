/*
 * Action asset that adds or removes a list of item quantities in the warehouse storage and builds
 * a readable description of itself. Entries with no config are logged and skipped, and equipment
 * items are skipped as well.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using Oblelin.Game.Storage;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(ItemActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(ItemActionConfig))]
public class ItemActionConfig : ActionConfig
{
    #region Fields

    [SerializeField]
    private List<ItemQuantity> m_items = new List<ItemQuantity>();

    [SerializeField]
    private ItemActionType m_itemActionType;

    #endregion

    #region Public Properties

    public IReadOnlyList<ItemQuantity> Items => m_items;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        IStorage storage;

        // Every entry targets the warehouse; destinationStorage is simply this storage assigned
        // again for each entry.
        storage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
        IStorage destinationStorage = null;

        for (int i = 0; i < m_items.Count; i++)
        {
            ItemQuantity itemQuantity = m_items[i];

            // A missing config logs this asset and moves on to the next entry rather than aborting
            // the whole list.
            if (m_items[i].Config == null)
            {
                Debug.LogError("Error Executing ItemAction: " + ToString());

                continue;
            }

            // Equipment entries are left out of this action.
            if (m_items[i].Config.ItemType is ItemType.Equipment)
            {
                continue;
            }

            destinationStorage = storage;
            

            switch (m_itemActionType)
            {
                case ItemActionType.Add:
                    AddItems(destinationStorage, m_items[i]);

                    break;

                case ItemActionType.Remove:
                    RemoveItems(destinationStorage, m_items[i]);

                    break;
            }
        }
    }

    private void AddItems(IStorage storage, ItemQuantity itemQuantity)
    {
        // Adds only when the storage accepts the quantity; a refused add is silent and raises no
        // loot event.
        if (storage.CanAdd(itemQuantity))
        {
            storage.Add(itemQuantity);
            // Raised once per added entry, so three accepted entries mean three dispatches.
            EventBus.Dispatch(LootEvents.LOOT_COLLECTED, itemQuantity);
        }
    }

    private void RemoveItems(IStorage storage, ItemQuantity itemQuantity)
    {
        // Unlike adding, removal has no pre-check here.
        storage.Remove(itemQuantity);
    }

    /// <summary>
    /// Example: Add with 2 of an item named A and 5 of an item named B gives "Add 2 A 5 B".
    /// </summary>
    public override string GetDescription()
    {
        string description = m_itemActionType.ToString() ?? "";
        foreach (ItemQuantity itemQuantity in m_items)
        {
            description += string.Format(
                    " {0} {1}",
                    itemQuantity.Quantity,
                    itemQuantity.Config.ItemName
                );
        }

        return description;

    }
    #endregion
}
